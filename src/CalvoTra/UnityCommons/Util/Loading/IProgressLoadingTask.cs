/*
 * A loading task that runs and reports its progress as a float.
 */
using System;

namespace CalvoTra.UnityCommons.Util.Loading
{
	public interface IProgressLoadingTask : ILoadingTask
	{
		void Run ();
		float Progress { get; }
	}
}
