/*
 * Loads a level named by an enum value, with extra loading tasks, and returns a loading status.
 */
using System;

namespace CalvoTra.UnityCommons.Util.Loading
{
	public interface ILoadLevelUtil
	{
		LoadingStatus LoadLevel (Enum levelNameEnum, params ILoadingTask[] dynamicLoadingTasks);
	}
}
