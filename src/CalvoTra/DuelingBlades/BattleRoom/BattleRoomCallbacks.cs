/*
 * Acts as a shared event hub for the battle room, covering clash mini-game start and end,
 * battlefield events, battle rewards, creature spawns, chat and forced clash ends. Each public
 * method checks whether its event has subscribers and, if so, raises it synchronously on the
 * caller's thread, with handlers running in subscription order; calling one with no subscribers
 * does nothing. BattleResultMessages subscribes to the reward event in Start and removes itself in
 * OnDestroy.
 */
using System;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom
{
    public class BattleRoomCallbacks
    {
        public delegate void StartClashMiniGameEvent(GameObject activePlayer, GameObject oponent);

        public delegate void EndClashEvent(bool activePlayerWon, bool oponentWon, int playerScore, int oponentScore);

        public delegate void SpawnCreatureEvent(GameCreature creature);

        public delegate void BattleFieldEventReceivedEvent(BattleFieldEvent bfEvent);
        /// <summary>
        /// A WinnerId of -1 is read as a tie by BattleResultStatusUtil; handlers receive the reward
        /// data as passed in.
        /// </summary>
        public delegate void BattleRewardReceivedEvent(sbyte WinnerId, bool timedOut, RewardsPacketData rewardInfo);

        public delegate void ChatMessageEvent(string sender, string message);

        public event BattleFieldEventReceivedEvent OnBattleFieldEvent;
        public event BattleRewardReceivedEvent OnBattleRewardEvent;
        public event SpawnCreatureEvent OnSpawnCreature;
        public event StartClashMiniGameEvent OnStartClashMiniGame;
        public event EndClashEvent OnEndClash;
        public event Action OnForceEndClash;
        public event ChatMessageEvent OnChatMessage;

        public void BroadcastStartClashMiniGameEvent(GameObject activePlayer, GameObject oponent)
        {
            if (OnStartClashMiniGame != null)
            {
                OnStartClashMiniGame(activePlayer, oponent);
            }
        }

        public void BroadcastEndClashEvent(bool activePlayerWon, bool oponentWon, int playerScore, int oponentScore)
        {
            if (OnEndClash != null)
            {
                OnEndClash(activePlayerWon, oponentWon, playerScore, oponentScore);
            }
        }

        public void BroadcastBattleFieldEvent(BattleFieldEvent battleFieldEvent)
        {
            if (OnBattleFieldEvent != null)
            {
                OnBattleFieldEvent(battleFieldEvent);
            }
        }

        /// <summary>
        /// The log line is written only when at least one handler is subscribed.
        /// </summary>
        public void BroadcastBattleRewardEvent(sbyte WinnerId, bool timedOut, RewardsPacketData rewardInfo)
        {
            if (OnBattleRewardEvent != null)
            {
                Debug.Log("Broadcasting battle reward event!");
                OnBattleRewardEvent(WinnerId, timedOut, rewardInfo);
            }
        }

        /// <summary>
        /// Named without the Broadcast prefix, but it raises OnSpawnCreature in the same guarded
        /// way as the others.
        /// </summary>
        public void SpawnCreature(GameCreature creature)
        {
            if (OnSpawnCreature != null)
            {
                OnSpawnCreature(creature);
            }
        }

        public void BroadcastChatMessage(string sender, string message)
        {
            if (OnChatMessage != null)
            {
                OnChatMessage(sender, message);
            }
        }

        public void ForceEndClash()
        {
            if (OnForceEndClash != null)
            {
                OnForceEndClash();
            }
        }
    }
}
