/*
 * One mail entry as received from the server. readMe reads the id, the sender's PlayerId, the
 * MailType and an int param. The type is read-only: writeMe throws NotSupportedException.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using System;

namespace CalvoTra.DuelingBlades.Mail.PacketData
{
    public class MailData : IPacketData
    {
        public long MailId;
        public PlayerId SenderPlayerId;
        public MailType Type;
        public int Param;
        
        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
        {
            throw new NotSupportedException();
        }

        public void readMe(IProtocol protocol, ByteBuffer readBuffer)
        {
            // Fields must be read in this exact order to match the server's byte layout.
            MailId = protocol.readLong(readBuffer);
            SenderPlayerId = protocol.readPacketData<PlayerId>(readBuffer);
            Type = (MailType) protocol.readEnum(readBuffer, typeof (MailType));
            Param = protocol.readInt(readBuffer);
        }
    }
}
