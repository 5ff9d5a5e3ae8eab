namespace CalvoTra.DuelingBlades.Tutorial
{
	/// <summary>
	/// A tutorial state that is finished as soon as it has started.
	/// </summary>
	public interface InstantTutorialState
	{
	}
}
