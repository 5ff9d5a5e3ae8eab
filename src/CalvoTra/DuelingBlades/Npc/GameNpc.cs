/*
 * NPC creature whose name, attack stats, skills, class and gender are all read straight from its
 * NpcTemplate.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Npc {
	public class GameNpc : GameCreature {
		NpcTemplate template;

		public GameNpc(NpcTemplate template) {
			this.template = template;
		}

		#region properties

		public NpcTemplate Template {
			get { return template; }
		}

		public override string Name {
			get {
				return template.Name;
			}
		}

		public override AttackStatsTemplate AttackStats {
			get {
				return template.AttackStatsTemplate;
			}
		}

		#endregion

		/// <summary>
		/// Returns the template's own array rather than a copy, so callers share it with the
		/// template.
		/// </summary>
		public override int[] GetEquippedSkillIds() {
			return template.SkillIds;
		}

		public override PlayerClass GetEquippedClass() {
			return this.Template.PlayerClass;
		}

		public override Gender GetGender() {
			return this.Template.Gender;
		}
	}
}
