/*
 * Tutorial action that walks the player character to a position fixed when the action is built. On
 * start it runs the base start steps, logs that target, then issues one walk command.
 */
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions
{
	public class AutoMoveCharacterActionEntity: TutorialStateImpl<ActionTemplate>, InstantTutorialState
	{
		private readonly Vector3 newPosition;
		private readonly PlayerControl playerControl;
		
		public AutoMoveCharacterActionEntity (ActionTemplate template, Vector3 newPosition, PlayerControl playerControl) : base(template) 
		{
			this.newPosition = newPosition;
			this.playerControl = playerControl;
		}
		
		public override void Start () 
		{
			base.Start ();
			
			Debug.Log("Moveing character to : " + newPosition);
			
			// y is pinned to 0.1 and only x and z are taken from the given position.
			Vector3 location = new Vector3(newPosition.x, 0.1f, newPosition.z);
			// DoWalk gets the flattened point, so a given (3, 7, 5) becomes the walk target (3,
			// 0.1, 5).
			playerControl.DoWalk (location);
			
		}
	}
}
