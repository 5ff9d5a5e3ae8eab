/*
 * Login outcomes, ranging from success and success-with-wait to failures such as a wrong client
 * version.
 */
namespace CalvoTra.DuelingBlades.StartupPage
{
	public enum AuthResult
	{
		AUTH_OK,
		AUTH_OK_WAIT,
		AUTH_FAILED,
		AUTH_ERROR,
		AUTH_DB_ERROR,
		WRONG_CLIENT_VERSION,
		AUTH_NO_ACCESS,
		AUTH_NO_FB_GROUP,
		AUTH_ACCCOUNT_IN_USE
	}
}
