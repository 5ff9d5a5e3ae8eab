/*
 * Decodes the server's reply to a character load: a flag saying whether a character exists,
 * followed by its full character data only when that flag is set.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
    public class SM_LOAD_CHARACTER_RESPONSE : ServerPacketImpl
    {
        public bool hasCharacter;
        /// <summary>
        /// Left unassigned when hasCharacter is false, since nothing is read for it, so check the
        /// flag first.
        /// </summary>
        public FullCharacterInfo FullCharacterInfo;

        public SM_LOAD_CHARACTER_RESPONSE(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            this.hasCharacter = this.readBool();

            if (this.hasCharacter)
            {
                this.FullCharacterInfo = this.readPacketData<FullCharacterInfo>();
            }
        }
    }
}
