/*
 * Runs a batch of loading tasks and reports whether loading is in progress.
 */
namespace CalvoTra.UnityCommons.Util.Loading
{
	public interface ILoadingTaskUtil
	{
		LoadingStatus ExecuteLoadingTasks (params ILoadingTask[] preLoadingTasks);

		bool InProgress ();
	}
}
