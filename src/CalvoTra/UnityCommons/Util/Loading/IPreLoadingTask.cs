/*
 * A loading task with a step started before loading.
 */
namespace CalvoTra.UnityCommons.Util.Loading
{
	public interface IPreLoadingTask : ILoadingTask
	{
		void StartPreLoadingTask ();
	}
}
