/*
 * Lists the end states: cancelled by the requestor, rejected or accepted.
 */
namespace CalvoTra.Duelingblades.Friends.SM
{
	public enum State
	{
		CANCELLED_BY_REQUESTOR,
        REJECTED,
        ACCEPTED
	}
}
