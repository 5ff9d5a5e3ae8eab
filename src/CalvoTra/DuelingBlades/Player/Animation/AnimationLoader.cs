/*
 * Loads animations for a gender and object from named files, for one creature, or for several
 * battle creatures, then attaches or unloads them, with an Update that returns a float.
 */
using CalvoTra.DuelingBlades.Creature;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Animation
{
    public interface AnimationLoader
    {
        void ForceLoadAnimations(Gender gender, GameObject characterGameObject, params string[] animationFileNames);

        void LoadCommonAnimations(GameCreature gameCreature);

        void LoadBattleAnimations(params GameCreature[] gameCreatures);

        void AttachAnimations();

        void UnloadAnimations();

        float Update();
    }
}
