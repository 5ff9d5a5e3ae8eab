/*
 * Turns an incoming chat packet into public fields: readPacket pulls the chat type, a message-type
 * byte, the message and the sender name from the read buffer.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.Chat.SM
{
    public class SM_CHAT_MESSAGE : ServerPacketImpl
    {
        public ChatType ChatType;
        public byte MsgType;
        public string Message;
        public string SenderName;

        public SM_CHAT_MESSAGE(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection,
            protocol,
            readBuffer)
        {
        }

        public override void readPacket()
        {
            // Field order must match the packet's byte layout; reordering shifts every later read.
            ChatType = (ChatType) readEnum(typeof(ChatType));
            MsgType = readByte();
            Message = readString();
            SenderName = readString();
        }
    }
}
