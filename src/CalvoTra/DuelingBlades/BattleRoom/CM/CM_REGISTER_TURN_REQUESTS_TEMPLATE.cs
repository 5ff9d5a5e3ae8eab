/*
 * Data for CM_REGISTER_TURN_REQUESTS: the turn id and the requested actions. The array is stored
 * by reference, so the sort during writing reorders the caller's array.
 */
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
        public class CM_REGISTER_TURN_REQUESTS_TEMPLATE : IClientPacketTemplate
        {
        
            public byte			    TurnId;
            public ActionRequest[]  Actions;
                    
        	public CM_REGISTER_TURN_REQUESTS_TEMPLATE(byte turnId, ActionRequest[] action)
			{
			
                 TurnId = turnId;   
                 Actions = action;   
                		
	        }
	}
        
}
