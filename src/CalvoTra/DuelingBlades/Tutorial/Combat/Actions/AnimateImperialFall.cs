/*
 * An instant tutorial state for the end of the fight: on Start the NPC falls, the player plays its
 * win, and the battlefield camera FSM receives the front-ground view event. It needs a scene
 * object named BattleFieldManager that has a CameraController child.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Tutorial.Click;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Tutorial;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class AnimateImperialFall: TutorialStateImpl<AnimateImperialFallTemplate>, InstantTutorialState
	{
		private readonly GameCreature gameNpc;
		private readonly GameCreature sidPlayer;
		
		public AnimateImperialFall(AnimateImperialFallTemplate template, GameCreature gameNpc, GameCreature sidPlayer) : base(template) 
		{
			this.gameNpc = gameNpc;
   			this.sidPlayer = sidPlayer;
		}
		
		public override void Start () 
		{
			gameNpc.CreatureGameObject.GetComponent<PlayerControl>().DoFall();
			sidPlayer.CreatureGameObject.GetComponent<PlayerControl>().DoWin();
			GameObject.Find("BattleFieldManager").transform.FindChild("CameraController").GetComponent<PlayMakerFSM>().Fsm.Event("GoToFrontGroundView");
		}
	}
}
