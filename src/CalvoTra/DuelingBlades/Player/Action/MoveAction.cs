/*
 * Moves a creature to a new ground position and reports how long the move takes. The x and y of
 * the target vector become world x and z, while the height is kept from the creature's battle
 * info. A hidden creature is placed at once; a visible one walks there through PlayerControl. Any
 * damage set before execution is applied when the move starts.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.Effects;
using UnityEngine;
using CalvoTra.DuelingBlades.Skills.PacketData;

namespace CalvoTra.DuelingBlades.Player.Action
{
    public class MoveAction : Action
	{
		private static readonly int MOVEMENT_SPEED = 6;
        private static readonly int AFTER_MOVE_ANIMATION_DELAY = 500;

		private readonly Vector2 newPosition;
		/// <summary>
		/// Set only by executeAction; GetActionTime returns 0 until then.
		/// </summary>
		private float executionTime;
		/// <summary>
		/// Damage taken during the move; only a value above zero is applied.
		/// </summary>
		private int dmgDuringMovement;
		
		public MoveAction(GameCreature owner, Vector2 newPosition) : base(owner)
		{
			this.newPosition = newPosition;
		}
		
		public void setDmgDuringMovement(int dmg) 
		{
			dmgDuringMovement = dmg;  
		}

		public override void executeAction()
		{
			// Must run before the transform is moved, because the time is measured from the
			// current transform position. In the hidden case the transform jumps to the target
			// just below.
			executionTime = CalculateMovementTime(owner.CreatureGameObject, newPosition);
			PlayerControl playerControl = owner.CreatureGameObject.GetComponent<PlayerControl>();
			// The target's y becomes world z; the current height comes from BattleInfo.Position.y.
			Vector3 newPosition3d = new Vector3(newPosition.x, owner.BattleInfo.Position.y, newPosition.y);

			owner.BattleInfo.Position = newPosition3d;
			if(owner.BattleInfo.Hidden)
			{
				GameObject cl = owner.CreatureGameObject;
				cl.transform.position = newPosition3d;
			} else {
				playerControl.DoWalk(newPosition3d);
			}

            if(dmgDuringMovement > 0) 
			{
				// Damage is applied as a negative hp change and shown as instant damage text.
				owner.BattleInfo.PlayerStatus.AddHp(-dmgDuringMovement);
				playerControl.CreateInstantDamageText(dmgDuringMovement);
            }
        }

        public override float GetActionTime()
		{
			return executionTime;
		}
		
		public override string ToString()
		{
			return base.ToString() + ", MoveAction : " + newPosition;
		}
		
		/// <summary>
		/// Time is distance * 1000 / MOVEMENT_SPEED plus a fixed delay, using float division
		/// because of 1000f. For example, a distance of 3 gives 3 * 1000 / 6 + 500 = 1000.
		/// </summary>
		private float CalculateMovementTime(GameObject gameObject, Vector2 newPosition)
		{
			Transform transform = gameObject.transform;
			// Distance is taken on the xz components of the 3D position, as the target holds
			// world x and z in its x and y.
			return (Distance(new Vector2(transform.position.x, transform.position.z), newPosition) * 1000f / MOVEMENT_SPEED) + AFTER_MOVE_ANIMATION_DELAY;
		}
		
		private float Distance(Vector2 originalPosition, Vector2 newPosition)
		{
			return Vector2.Distance(originalPosition, newPosition);
		}
	}
}
