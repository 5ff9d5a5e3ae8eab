/*
 * A loading task with a step started after loading.
 */
namespace CalvoTra.UnityCommons.Util.Loading
{
	public interface IPostLoadingTask : ILoadingTask
	{
		void StartPostLoadingTask ();
	}
}
