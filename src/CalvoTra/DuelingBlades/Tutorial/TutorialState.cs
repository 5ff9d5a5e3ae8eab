/*
 * A named tutorial step with an action template, which is started with Start and released with
 * Cleanup.
 */
using CalvoTra.DuelingBlades.Tutorial.Click;

namespace CalvoTra.DuelingBlades.Tutorial
{
	public interface TutorialState
	{
		string StateName { get; }
		ActionTemplate ActionTemplate { get; }

		void Start ();

		void Cleanup ();
	}
}
