/*
 * Holder for one skill in the skill bar. Its action id is the skill's SkillId, it starts as an
 * enabled action, and its enabled test and movement queries go to the Skill. It also owns an
 * optional new-skill indicator, which is shown and hidden with the item and can be destroyed.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;
using Object = System.Object;

namespace CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI {
    public class SkillActionItemHolder : ActionItemHolder {
        private GameObject bounceNewObjectInstance;
        public readonly Skill skill;
        public readonly int Index;

        public SkillActionItemHolder(Skill skill, ShortcutEntry shortcut, int index) : base(skill.SkillId, shortcut, true, true) {
            this.skill = skill;
            Index = index;
        }

        public override bool IsEnabled(GamePlayer gamePlayer)
        {
            return skill.CanBeUsed(gamePlayer);
        }

        internal bool hasAttackFan() {
            return skill is PhysicalSkill;
        }

        internal bool isSkillBeforeMovement() {
            return skill.BeforeMovement;
        }

        internal bool BlockMovement() {
            return skill.BlockMovement;
        }

        /// <summary>
        /// The indicator is toggled recursively so that its children follow the item's visibility.
        /// </summary>
        internal override void Show(bool show) {
            base.Show(show);
            if (bounceNewObjectInstance != null) {
                bounceNewObjectInstance.SetActiveRecursively(show);
            }
        }

        /// <summary>
        /// ActionItem must already be set, because its position is read here. The indicator keeps
        /// the item's height plus 0.05 but takes a fixed x of 0.88 and a z of 4.
        /// </summary>
        public void SetBounceNewObjectInstance(GameObject bounceNewObject) {
            bounceNewObjectInstance = bounceNewObject;
            Vector3 position = ActionItem.GetPosition();
            position.x = 0.88f;
            position.y += 0.05f;
            position.z = 4;
            bounceNewObjectInstance.transform.position = position;
        }
        
        public void RemoveBouncingNewObject () {
            UnityEngine.Object.Destroy(bounceNewObjectInstance);
            bounceNewObjectInstance = null;
        }
    }

}
