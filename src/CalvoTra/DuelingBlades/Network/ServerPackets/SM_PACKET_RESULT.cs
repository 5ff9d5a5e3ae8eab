/*
 * Decodes a server reply naming which request it answers and with what outcome, reading two enum
 * values in a fixed order into public fields.
 */
using Ionic.Zlib;
using UnityEngine;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Network.PacketData;
namespace CalvoTra.Duelingblades.Network.ServerPackets
{
    public class SM_PACKET_RESULT : ServerPacketImpl 
    {
        public ResponsePacket responsePacket;
        public ResponseResult responseResult;
        public RedirectSessionPacketData RedirectSession;
        public SM_PACKET_RESULT(IConnection connection, DuelingBlades.Network.IProtocol protocol, ByteBuffer readBuffer): base(connection, protocol, readBuffer) {}
        public override void readPacket()
        {
            // The order matters: the request kind comes first on the wire, and swapping these two
            // reads would put each value into the wrong field.
            responsePacket = (ResponsePacket)readEnum(typeof(ResponsePacket));
            // readEnum gets the enum type at runtime, so its result is cast back to ResponseResult
            // here.
            responseResult = (ResponseResult)readEnum(typeof(ResponseResult));
        }
    }
}
