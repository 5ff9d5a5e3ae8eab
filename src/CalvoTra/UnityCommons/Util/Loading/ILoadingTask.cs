namespace CalvoTra.UnityCommons.Util.Loading
{
	/// <summary>
	/// A step of a level load; what it does is told by the task interfaces it also implements.
	/// </summary>
	public interface ILoadingTask
	{
	}
}
