/*
 * A tutorial state that, on Start, loads the player-creation level and shows the loading bar
 * following that load's status.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.LoadLevelUtility;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Loading;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class CreateCharacterEntity: TutorialStateImpl<ActionTemplate>
	{
		private readonly ILoadLevelUtil loadLevelUtil;
		
		public CreateCharacterEntity(ActionTemplate template, ILoadLevelUtil loadLevelUtil) : base(template) 
		{
			this.loadLevelUtil = loadLevelUtil;
		}
		
		public override void Start () 
		{
			// An empty task array, so only the level itself is loaded.
			ILoadingTask[] loadingTask = new ILoadingTask[0];
			LoadingStatus loadingStatus = loadLevelUtil.LoadLevel(DuelingBladesLevel.PlayerCreation, loadingTask);
			DuelingBladesInjector.LoadingBar.loadingBarOn("Character Creation", loadingStatus);
		}
	}
}
