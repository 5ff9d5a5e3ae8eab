/*
 * Base for loading tasks that spawn a creature. Run asks the subclass for a generator, and the
 * generator's initialization callback builds the creature's game object and keeps it across scene
 * loads. After loading, the object is moved to the stored position and rotation. Progress lets the
 * loader track the generator's initialization.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;
using CalvoTra.DuelingBlades.DataContainers;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public abstract class SpawnCreatureTask<T, V> : ILoadingTask, IPostLoadingTask, IProgressLoadingTask
        where T : GameCreature
        where V : BaseCharacterGenerator
    {
        protected readonly T gameCreature;
        protected V characterGenerator;
        protected readonly DuelingBladesCharacterGeneratorFactory characterGeneratorFactory;
        private readonly Vector3 position;
        private readonly Quaternion rotation;
        private bool characterGenerated = false;
        private float timePassed = 0;

        int fakeProgressIndex = 10;
        
        protected SpawnCreatureTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, T gameCreature, Vector3 position, Quaternion rotation) {
            this.characterGeneratorFactory = characterGeneratorFactory;
            this.gameCreature = gameCreature;
            this.position = position;
            this.rotation = rotation;
        }
        
        public void Run() {
            characterGenerator = createGenerator();
        }
        
        /// <summary>
        /// Subclasses pass GeneratorInitialized as the generator's completion callback, as
        /// SpawnNpcTask does, so the object gets built and progress can reach 1.
        /// </summary>
        protected abstract V createGenerator();

        protected void GeneratorInitialized(BaseCharacterGenerator generator) {
			gameCreature.CreatureGameObject = generator.Generate();
			// Kept across scene loads, so an object built during loading survives into the loaded
			// scene where it is positioned.
			GameObject.DontDestroyOnLoad(gameCreature.CreatureGameObject);
			characterGenerated = true;
        }

        public float Progress
        {
            get
            {
                // Reads 0 before Run, then the generator's progress minus 0.01 until the callback
                // fires, then exactly 1; e.g. initialization at 1.0 without the callback reads
                // 0.99.
                float progress = characterGenerator == null 
                                        ? 0 : 
                                  ! characterGenerated 
                                        ? characterGenerator.InitializedProgress - 0.01F : 1; 
                return progress;
            }
        }
        
        public virtual void StartPostLoadingTask()
        {
            // Relies on GeneratorInitialized having run, since that is where CreatureGameObject
            // gets set.
            gameCreature.CreatureGameObject.transform.position = position;
            gameCreature.CreatureGameObject.transform.rotation = rotation;
        }
    }
}
