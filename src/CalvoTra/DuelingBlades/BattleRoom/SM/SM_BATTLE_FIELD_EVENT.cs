/*
 * Server packet whose readPacket decodes one battle-field event from the read buffer into a public
 * field, which holds its default until that call.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    public class SM_BATTLE_FIELD_EVENT : ServerPacketImpl
    {
        public BattleFieldEvent BattleFieldEvent;

        public SM_BATTLE_FIELD_EVENT(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer)
        {
        }


        public override void readPacket()
        {
            // readEnum takes the enum type rather than a generic argument, so its result is cast
            // back to BattleFieldEvent here.
            BattleFieldEvent = (BattleFieldEvent)readEnum(typeof(BattleFieldEvent));
        }
    }
}
