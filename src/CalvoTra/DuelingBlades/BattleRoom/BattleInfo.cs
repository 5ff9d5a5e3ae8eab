/*
 * Per-creature battle state: char index, status, start and current pose, affecting skills, owning
 * field and hide state. The constructor gives the current and start poses the same values. Only
 * the current pose can change afterwards, so the readonly start pose stays available for resets
 * such as the one setupForDialog performs.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom
{
    public class BattleInfo
    {
        public readonly byte BattlefieldCharIndex;

        public readonly PlayerStatus PlayerStatus;

        public readonly Vector3 StartPosition;
        public readonly Quaternion StartRotation;

        public Vector3 Position;

        public Quaternion Rotation;

        public AffectingSkillsList AffectingSkills = new AffectingSkillsList();

        public BattleField BattleField;

        public bool Hidden = false;

        public int HideDuration = 0;

        public BattleInfo(byte battlefieldCharIndex, PlayerStatus playerStatus,
            Vector3 position, Quaternion rotation, BattleField battleField)
        {
            BattlefieldCharIndex = battlefieldCharIndex;
            PlayerStatus = playerStatus;
            // Both fields take the same initial value, and only Position can be reassigned later.
            Position = StartPosition = position;
            Rotation = StartRotation = rotation;
            BattleField = battleField;
        }
    }
}
