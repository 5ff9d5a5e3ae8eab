/*
 * Builds fan-shaped meshes that show the reach of a creature's basic attack or of a physical
 * skill. Each call creates a new container named FanContainer. The private builders then add child
 * meshes made from FanMeshTemplate by the injected IMeshFactory: either an attack fan with a
 * critical fan, or a single grab fan. The main fan's angle is scaled by the player's AttackFanMod,
 * but the critical angle is not. Materials are loaded from Resources by path.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.MeshFactory;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.AttackFan
{

    public class AttackFanFactory : IAttackFanFactory {
        private readonly float FORWARD_ROTATION;
        private readonly string ATTACK_FAN_MATERIAL = "Textures/AttackFan/attack_fan_01";
        private readonly string CRITICAL_LINE_MATERIAL = "Textures/AttackFan/critical_line_01";
        private readonly string SKILL_FAN_MATERIAL = "Textures/AttackFan/skill_fan_01";
        private readonly string FAN_CONTAINER_NAME = "FanContainer";
        private readonly IMeshFactory meshFactory;

        private readonly int CRITICAL_FAN_WIDTH = 8;

        private Material cachedAttackFanMaterial;
        private Material cachedSkillFanMaterial;
        private Material cachedCriticalLineMaterial;

        public AttackFanFactory(IMeshFactory meshFactory){
            this.meshFactory = meshFactory;
        }

        public GameObject GenerateAttackFan(GameCreature gameCreature) {
            
            GameObject fanContainer = new GameObject(FAN_CONTAINER_NAME);
            // For example, an AttackAngle of 60 with an AttackFanMod of 1.5 gives a 90-degree fan,
            // while the critical fan keeps CriticalAttackAngle unscaled.
            generateAttackFan(fanContainer, gameCreature.AttackStats.AttackAngle*gameCreature.BattleInfo.PlayerStatus.AttackFanMod, gameCreature.AttackStats.AttackRange, gameCreature.AttackStats.CriticalAttackAngle, GetCachedAttackFanMaterial());
            return fanContainer;
        }

        public GameObject GenerateSkillFan(PhysicalSkill skill, GameCreature gameCreature) {
            GameObject fanContainer = new GameObject(FAN_CONTAINER_NAME);
            float attackDistance = skill.CalculateAttackRange(gameCreature.AttackStats.AttackRange);
            // Casting to short drops the fraction, so a scaled angle of 67.5 becomes 67. The
            // critical angle adds the skill's CritAttackAngleAdd.
            short fanAngle = (short) (skill.CalculateAttackAngle(gameCreature.AttackStats.AttackAngle)*gameCreature.BattleInfo.PlayerStatus.AttackFanMod);
            short critAttackAngle = (short) (gameCreature.AttackStats.CriticalAttackAngle + skill.CritAttackAngleAdd);
            Debug.Log("Generating skill fan: " + skill.SkillType + " of angle: " + fanAngle + " of range: " + attackDistance + " of critical attack angle " + critAttackAngle);
            // Skill types other than these two return the container with no child meshes.
            switch (skill.SkillType) {
                case SkillType.GRAB_SKILL:
                    generateGrabFan(fanContainer, attackDistance);
                    break;
                case SkillType.PHYSICAL_SKILL:
                    generateAttackFan(fanContainer, fanAngle, attackDistance, critAttackAngle, GetCachedSkillFanMaterial());
                    break;
            }

            return fanContainer;
        }

        private void generateAttackFan(GameObject fanContainer, float fanAngle, float fanDistance, short critAttackAngle, Material fanMaterial) {

            FanMeshTemplate fanMesh = new FanMeshTemplate(fanAngle, fanDistance);
            GameObject fan = meshFactory.GenerateMesh(fanMesh, fanMaterial);
            generateCriticalFan(fanContainer, fanDistance, fanAngle, critAttackAngle);
            fan.transform.parent = fanContainer.transform;

            // Subtracting half the angle centres the wedge on FORWARD_ROTATION, because the
            // template's arc starts at 0 degrees and sweeps the full angle. A 90-degree fan
            // therefore spans 45 degrees on either side.
            float rotation = FORWARD_ROTATION - (fanAngle*0.5f);
            Debug.Log("Rotation : " + rotation + " fan : " + fanAngle + " rotate: " + FORWARD_ROTATION);
            fan.transform.Rotate(0, rotation, 0);

            // Only the container's layer is set, since GameObject.layer does not pass to children,
            // and the grab fan path does not set it at all.
            fanContainer.layer = LayerMask.NameToLayer("TransparentFX");
        }

        /// <summary>
        /// The grab fan spans MathUtil.DEGREES_OF_CIRCLE degrees and gets no rotation and no
        /// critical fan.
        /// </summary>
        private void generateGrabFan(GameObject fanContainer, float grabDistance) {
            FanMeshTemplate template = new FanMeshTemplate(MathUtil.DEGREES_OF_CIRCLE, grabDistance);
            GameObject fan = meshFactory.GenerateMesh(template, GetCachedSkillFanMaterial());
            fan.transform.parent = fanContainer.transform;
        }

        private void generateCriticalFan(GameObject fanContainer, float attackDistance, float attackFanAngle, short criticalAngle) {
            FanMeshTemplate template = new FanMeshTemplate(criticalAngle, attackDistance);
            GameObject critFan = meshFactory.GenerateMesh(template, GetCachedCritialLineMaterial());
            critFan.transform.parent = fanContainer.transform;

            float rotation = FORWARD_ROTATION - (criticalAngle*0.5f);

            // The critical wedge is centred the same way as the main fan, so a 20-degree critical
            // angle sits 10 degrees on either side; here the rotation is applied in world space.
            critFan.transform.Rotate(0, rotation, 0, Space.World);
        }

        /// <summary>
        /// Resources.Load runs whenever the field is null, and its result is cast to Material.
        /// </summary>
        private Material GetCachedAttackFanMaterial() {
            return cachedAttackFanMaterial ?? (Material) Resources.Load(ATTACK_FAN_MATERIAL, typeof(Material));
        }

        private Material GetCachedCritialLineMaterial() {
            return cachedCriticalLineMaterial ?? (Material) Resources.Load(CRITICAL_LINE_MATERIAL, typeof(Material));
        }

        private Material GetCachedSkillFanMaterial() {
            return cachedSkillFanMaterial ?? (Material) Resources.Load(SKILL_FAN_MATERIAL, typeof(Material));
        }
    }
}
