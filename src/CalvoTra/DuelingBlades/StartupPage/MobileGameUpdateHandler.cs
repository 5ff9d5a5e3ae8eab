/*
 * Receives status, error and success reports during a game update, and runs tasks given as
 * delegates that return an IEnumerator.
 */
using System.Collections;
namespace CalvoTra.DuelingBlades.StartupPage
{
	public delegate IEnumerator ThreadedTask ();

	public interface MobileGameUpdateHandler
	{
		void SetStatusMessage (string statusMessage);
		void OnError (string error);
		void OnSuccessfulUpdate ();
		void StartThreadedTask (ThreadedTask threadedFunction);
	}
}
