/*
 * Names the two player statuses, EP and HP.
 */
namespace CalvoTra.DuelingBlades.Skills
{
	public enum StatusType 
	{
		EP,
		HP
	}
}
