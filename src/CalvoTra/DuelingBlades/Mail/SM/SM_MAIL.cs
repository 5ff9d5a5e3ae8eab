/*
 * Decodes a server packet carrying a list of mail: a short count followed by that many MailData
 * records, read in order into the MailData array.
 */
using CalvoTra.DuelingBlades.Mail.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.Mail.SM
{
    public class SM_MAIL : ServerPacketImpl
    {
        public MailData[] MailData;

        public SM_MAIL(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            // The count is a signed 16-bit value, so at most 32767 entries; a negative count makes
            // the array allocation throw.
            short totalCount = readShort();

            MailData = new MailData[totalCount];

            for (int i = 0; i < totalCount; i++)
            {
                // Records are read back to back, so each read must consume exactly one record for
                // the next to line up.
                MailData[i] = readPacketData<MailData>();
            }
        }
    }
}
