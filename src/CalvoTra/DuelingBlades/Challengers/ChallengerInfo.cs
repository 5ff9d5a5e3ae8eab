/*
 * Carries the data for one challenger, all set once in the constructor except Locked, which stays
 * writable and starts true. ChallengersManager checks the first related mission id to decide
 * whether to build dialog sessions, and turns the intro and outro group lists into arrays for
 * DialogSession.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Challengers {

    public class ChallengerInfo {

        public readonly byte ChallengerId;

        public readonly NpcTemplate Npc;

        public readonly Texture2D SmallIcon;

        public readonly string BigAtlasCard;
        public readonly string SmallAtlasCard;

        public readonly string Description;

        public bool Locked = true;

        public readonly List<ChallengerDialogGroup> IntroDialogGroups;
        public readonly List<ChallengerDialogGroup> OutroDialogGroups;

        /// <summary>
        /// Only the entry at index 0 is consulted by ChallengersManager, so order matters.
        /// </summary>
        public readonly List<int> RelatedMissionIds;

        public ChallengerInfo(NpcTemplate npc, Texture2D smallIcon, string bigAtlasCard, string smallAtlasCard,
                              string description, byte challengerId, List<ChallengerDialogGroup> introDialogGroups, 
                              List<ChallengerDialogGroup> outroDialogGroups, List<int> relatedMissionIds) {
            ChallengerId = challengerId;
            Npc = npc;
            SmallIcon = smallIcon;
            Description = description;
            BigAtlasCard = bigAtlasCard;
            SmallAtlasCard = smallAtlasCard;
            IntroDialogGroups = introDialogGroups;
            OutroDialogGroups = outroDialogGroups;
            RelatedMissionIds = relatedMissionIds;
        }

    }

}
