/*
 * Tutorial action that walks the player character to the position carried by the move request the
 * tutorial request handler returns, fetched at start rather than fixed at construction, so the
 * character follows the scripted move.
 */
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class MoveCharacterActionEntity: TutorialStateImpl<ActionTemplate>, InstantTutorialState
	{
		private readonly TutorialRequestHandler tutorialRequestHandler;
		private readonly PlayerControl sidPlayerControl;
		
		public MoveCharacterActionEntity (ActionTemplate template, TutorialRequestHandler tutorialRequestHandler, PlayerControl playerControl) : base(template) 
		{
			this.tutorialRequestHandler = tutorialRequestHandler;
			sidPlayerControl = playerControl;
		}
		
		public override void Start () 
		{
			base.Start ();

			MoveActionRequest moveActionRequest = tutorialRequestHandler.GetMoveRequest();
			// The y of the converted move position is used as world z, and world y is fixed at
			// 0.1.
			Vector3 playerPosition = (Vector3) moveActionRequest.MoveInfo.NewPosition;
			
			// For a converted position of (4, 9, 2), the walk target becomes (4, 0.1, 9), and the
			// source z is dropped.
			Vector3 location = new Vector3(playerPosition.x, 0.1f, playerPosition.y);
			sidPlayerControl.DoWalk (location);
		}
	}
}
