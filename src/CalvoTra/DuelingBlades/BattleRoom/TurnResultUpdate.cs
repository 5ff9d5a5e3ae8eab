/*
 * Read-only per-creature result of one turn (player id, current EP and the skills affecting that
 * creature), built by the turn results handler and passed to the turn manager.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.BattleRoom
{
	public sealed class TurnResultUpdate {
		private readonly byte playerId;
		private readonly byte currentEp;
		/// <summary>
		/// The caller's list is stored by reference, not copied.
		/// </summary>
		private readonly List<AffectingSkill> affectingSkills;


		public TurnResultUpdate(byte playerId, byte currentEp, List<AffectingSkill> affectingSkills) {
			this.playerId = playerId;
			this.currentEp = currentEp;
			this.affectingSkills = affectingSkills;
		}

		public byte PlayerId {
			get {
				return playerId;
			}
		}

		public byte CurrentEp {
			get {
				return currentEp;
			}
		}

		public List<AffectingSkill> AffectingSkills {
			get {
				return affectingSkills;
			}
		}
	}
}
