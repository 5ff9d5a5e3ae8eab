/*
 * Numbers the tutorial's completion states, with COMPLETED as zero and INITIALIZED as one.
 */
namespace CalmeRex.DuelingBlades.Tutorial.NGUI
{
	public enum TutorialCompletedState
	{
		COMPLETED = 0,
		INITIALIZED = 1,
		STATE_2 = 2,
		STATE_3 = 3,
		STATE_4 = 4,
		STATE_5 = 5,
		STATE_6 = 6,
		STATE_7 = 7,
		STATE_8 = 8,
		STATE_9 = 9,
		STATE_10 = 10
	}
}
