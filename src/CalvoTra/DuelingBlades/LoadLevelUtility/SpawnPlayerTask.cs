/*
 * Spawns the game player at a given position and rotation by passing the character generator
 * factory and player to the base spawn task. createGenerator builds the player's generator and
 * also stores it on the player.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons;
using UnityEngine;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{        //Spawns the player when in the dueling blades world
    public class SpawnPlayerTask : SpawnCreatureTask<GamePlayer, DuelingBladesCharacterGenerator>
    {

        public SpawnPlayerTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory,
                                   GamePlayer player, Vector3 position, Quaternion rotation)
            : base(characterGeneratorFactory, player, position, rotation)
        {
        }

        protected override DuelingBladesCharacterGenerator createGenerator()
        {
            // GeneratorInitialized is handed to the factory as the callback for when the generator
            // is ready.
            DuelingBladesCharacterGenerator generator = characterGeneratorFactory.CreateGenerator(gameCreature, GeneratorInitialized);
            // Keeps the generator reachable from the player through CharacterGenerator, as well as
            // returning it to the base task.
            gameCreature.CharacterGenerator = generator;
            return generator;
        }

        /// <summary>
        /// Only calls the base task and adds no behaviour of its own.
        /// </summary>
        public override void StartPostLoadingTask()
        {
            base.StartPostLoadingTask();
        }
    }
}
