/*
 * Empty template for CM_PLAYER_READY, with no fields.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
        public class CM_PLAYER_READY_TEMPLATE : IClientPacketTemplate
        {
	
		public CM_PLAYER_READY_TEMPLATE()
		{
			
	        }
	}
}
