/*
 * Client packet sending the actions chosen for one turn. writeMe writes the turn id byte, then a
 * bit mask with bit n set for each action of type n, then sorts the actions by type and writes
 * each one with writePacketData.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Network;
using System;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
	public class CM_REGISTER_TURN_REQUESTS : ClientPacketImpl<CM_REGISTER_TURN_REQUESTS_TEMPLATE>
	{
	
		//disable csharp warning
		#pragma warning disable
		
	 	public CM_REGISTER_TURN_REQUESTS(PacketId packetId, ByteBuffer writeBuffer,  IProtocol protocol, CM_REGISTER_TURN_REQUESTS_TEMPLATE packetTemplate) 
				: base(packetId, writeBuffer, protocol, packetTemplate) {
		}
		
		protected override void writeMe(CM_REGISTER_TURN_REQUESTS_TEMPLATE packetTemplate) {
            if (packetTemplate == null)
            {
                // A null template throws before any byte is written.
                throw new ArgumentNullException("packetTemplate");
            }
            writeByte(packetTemplate.TurnId);
            // The mask is computed before sorting and does not depend on order: actions of types 0
            // and 2 give 1 + 4 = 5.
            writeByte(getFlag(packetTemplate.Actions));

            // Sorts in place, so the caller's Actions array ends up in ascending type order, and
            // the action bodies follow the order of the mask bits.
            Array.Sort(packetTemplate.Actions,
                        (action1, action2) => (byte)action1.ActionType - (byte)action2.ActionType);
            foreach (ActionRequest actionData in packetTemplate.Actions)
            {
                writePacketData(actionData);
            }

		}

        private int getFlag(ActionRequest[] actions)
        {
            int flag = 0;
            foreach (ActionRequest action in actions)
            {
                byte actionbooleanFlag = (byte)action.ActionType;
                flag += 1 << (actionbooleanFlag);
            }
            return flag;
        }
	}
}
