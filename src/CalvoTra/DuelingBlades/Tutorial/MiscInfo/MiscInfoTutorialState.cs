/*
 * Start and completion markers for the class-change and inn new-class tutorials.
 */
namespace CalvoTra.DuelingBlades.Tutorial.MiscInfo
{
	public enum MiscInfoTutorialState
	{
		CHANGE_CLASS_TUTORIAL,
		CHANGE_CLASS_TUTORIAL_COMPLETE,
		INN_NEW_CLASS_TUTORIAL,
		INN_NEW_CLASS_TUTORIAL_COMPLETE
	}
}
