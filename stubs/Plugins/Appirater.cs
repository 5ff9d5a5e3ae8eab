// Stand-in for the Appirater ("rate this app") plug-in. Not Appirater; only the members the
// game calls. It counts the significant events it is told of; no prompt is shown here.
public static class AppiraterPlugin
{
	/// <summary>
	/// How many significant events were reported.
	/// </summary>
	public static int SignificantEventCount { get; private set; }

	public static void NotifySignificantEvent()
	{
		SignificantEventCount++;
	}
}
