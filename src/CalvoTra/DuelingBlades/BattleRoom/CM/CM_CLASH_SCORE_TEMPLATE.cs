/*
 * Holds the single int score that CM_CLASH_SCORE writes; the constructor only stores it.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
        public class CM_CLASH_SCORE_TEMPLATE : IClientPacketTemplate
        {
        
                    
                public int Score;
                    
        	public CM_CLASH_SCORE_TEMPLATE( int score)
			{
			
                    	 Score = score;
                		
	        }
	}
        
}
