/*
 * Spawns an NPC by creating an NPC generator from its template and wiring in the base class's
 * GeneratorInitialized callback, so the model is built, kept across loads and later positioned.
 */
using CalvoTra.DuelingBlades.Npc;
using UnityEngine;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class SpawnNpcTask : SpawnCreatureTask<GameNpc, NpcCharacterGenerator>
    {
        public SpawnNpcTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, GameNpc gameNpc, Vector3 position, Quaternion rotation) : 
            base(characterGeneratorFactory, gameNpc, position, rotation) {
        }

        protected override NpcCharacterGenerator createGenerator() {
            return characterGeneratorFactory.CreateGenerator(gameCreature.Template, GeneratorInitialized);
        }
    }
}
