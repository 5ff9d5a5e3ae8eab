/*
 * Holds the shared state of the current battle: its template, turn counters, creatures and static
 * objects. SetUpBattleField can first wipe creatures and despawn static objects, then stores the
 * turn data. Lookups by char index or player id scan Creatures in order and return the first match
 * or null. Static objects are spawned and pruned per call, with RemoveStaticObjects keeping those
 * whose CheckDespawn returns false.
 */
namespace CalvoTra.DuelingBlades.BattleRoom
{
    using System.Collections.Generic;
    using Creature;
    using Player;
    using Npc;
    using Player.PacketData;
    using StaticObjects;

    public class BattleField
    {
        public BattleFieldTemplate BattleFieldTemplate;

        public byte TurnId;

        public byte TurnsLeft;

        public byte ActionChooseTime;

        public bool BattlePaused;

        public float PauseTime;

        public BattleType BattleType;

        public bool officialBattle;

        public CharactersDataContainer charactersDataContainer;

        public int DuelerCount = 2;

        public bool BattleFieldInitialized;

        public void SetUpBattleField(
            BattleFieldTemplate battleFieldTemplate,
            byte curentTurn,
            byte turnsLeft,
            byte actionChooseTime,
            bool clearPreviousData,
            bool officialBattle)
        {
            // Only the clearing path sets BattleFieldInitialized. Setting up without clearing
            // keeps the existing creatures and leaves the flag unchanged.
            if (clearPreviousData)
            {
                Creatures.Clear();
                ForceRemoveAllStaticObjects();
                BattleFieldInitialized = true;
            }
            
            this.BattleFieldTemplate = battleFieldTemplate;
            this.TurnId = curentTurn;
            this.TurnsLeft = turnsLeft;
            this.ActionChooseTime = actionChooseTime;
            this.officialBattle = officialBattle;
        }

        public List<GameCreature> Creatures = new List<GameCreature>();

        public List<StaticObject> StaticObjects = new List<StaticObject>();

        public GameNpc GetNpc(int battlefieldCharIndex)
        {
            foreach (GameCreature gameCreature in Creatures)
            {
                if (gameCreature is GameNpc)
                {
                    GameNpc gameNpc = gameCreature as GameNpc;
                    if (gameNpc.BattleInfo.BattlefieldCharIndex == battlefieldCharIndex)
                    {
                        return gameNpc;
                    }
                }
            }
            return null;

        }

        public GamePlayer GetPlayer(PlayerId playerId)
        {
            foreach (GameCreature gameCreature in Creatures)
            {
                if (gameCreature is GamePlayer)
                {
                    GamePlayer gamePlayer = gameCreature as GamePlayer;
                    if (gamePlayer.Id == playerId)
                    {
                        return gamePlayer;
                    }
                }
            }
            return null;

        }

        public void AddCreature(GameCreature creature)
        {
            Creatures.Add(creature);
        }

        internal void AddStaticObject(StaticObject staticObject)
        {
            StaticObjects.Add(staticObject);
        }

        /// <summary>
        /// Compares against the local player's char index through charactersDataContainer, a public
        /// field that nothing here assigns.
        /// </summary>
        public bool isActivePlayerId(byte playerId)
        {
            return charactersDataContainer.ActivePlayer.BattleInfo.BattlefieldCharIndex == playerId;
        }

        /// <summary>
        /// Non-caltrop static objects are skipped.
        /// </summary>
        internal void SpawnCaltrops()
        {
            foreach (StaticObject staticObject in StaticObjects)
            {
                Caltrop caltrop = staticObject as Caltrop;
                if (caltrop != null)
                {
                    caltrop.Spawn();
                }
            }
        }

        internal void RemoveStaticObjects()
        {
            // Matches are collected first and removed afterwards, because removing from a List
            // while enumerating it with foreach throws.
            List<StaticObject> staticObjectsToRemove = new List<StaticObject>();
            
            foreach (StaticObject staticObject in StaticObjects)
            {
                if (staticObject.CheckDespawn())
                {
                    staticObjectsToRemove.Add(staticObject);
                }
            }

            foreach (StaticObject staticObject in staticObjectsToRemove)
            {
                StaticObjects.Remove(staticObject);
            }
        }

        /// <summary>
        /// Unlike RemoveStaticObjects, this despawns every object without asking CheckDespawn, then
        /// empties the list.
        /// </summary>
        private void ForceRemoveAllStaticObjects()
        {
            foreach (StaticObject staticObject in StaticObjects)
            {
                staticObject.Despawn();
            }
            
            StaticObjects.Clear();
        }
        
    }
}
