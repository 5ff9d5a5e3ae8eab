/*
 * Outcome of a server response: SUCCESS, which is the zero default, or ERROR.
 */
namespace CalvoTra.DuelingBlades.Network.ResponseService
{
	public enum ResponseResult
	{
	    SUCCESS, ERROR
	}
}
