/*
 * Pairs a player class with a progression level; Clone builds a new instance with the same two
 * values, both of which are readonly.
 */
using System;

namespace CalvoTra.DuelingBlades.Player
{
    public class ClassProgressionInfo : ICloneable
    {
        public readonly PlayerClass PlayerClass;
        public readonly byte ProgressionLevel;

        public ClassProgressionInfo(PlayerClass playerClass, byte progressionLevel)
        {
	        PlayerClass = playerClass;
	        ProgressionLevel = progressionLevel;
        }

	    public object Clone()
	    {
		    return new ClassProgressionInfo(this.PlayerClass, ProgressionLevel);
	    }
    }
}
