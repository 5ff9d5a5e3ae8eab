/*
 * Static description of a mission: its objectives, the requirements a player must meet to start
 * it, its rewards, and how many times it can be completed. The mission service calls
 * MeetsRequirements when it decides which missions to start on its own, and the reward getters
 * pull gold and experience amounts out of the reward list.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Missions.Requirements;
using CalvoTra.DuelingBlades.Missions.Rewards;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Missions {
    public class MissionTemplate {
        public readonly int Id;
        public readonly string Name;
        public string Description;
        public readonly int MaxCompletions;

        public readonly List<ObjectiveTemplate> ObjectiveTemplates;

        public readonly List<Requirement> Requirements;

        public readonly List<Reward> Rewards;

        public MissionTemplate(int id, string name, string description, int maxCompletions, List<ObjectiveTemplate> objectiveTemplates,
                                   List<Requirement> requirements, List<Reward> rewards) {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.MaxCompletions = maxCompletions;
            this.ObjectiveTemplates = objectiveTemplates;
            this.Requirements = requirements;
            this.Rewards = rewards;
        }
        
        public bool MeetsRequirements(GamePlayer player) {
            // A template with no requirements never qualifies; otherwise every requirement must
            // pass, and the loop stops at the first one that fails.
            bool meetsReq = Requirements.Count > 0;
            foreach (Requirement requirement in Requirements) {
                if (!requirement.MeetsRequirement(player)) {
                    meetsReq = false;
                    break;
                }
            }

            return meetsReq;
        }

        public int GetGoldReward() {
            // Returns the amount of the first GoldReward only, and 0 if there is none;
            // GetExpReward does the same for XpReward.
            foreach (Reward reward in Rewards) {
                if (reward is GoldReward) {
                    return reward.Amount;
                }
            }
            return 0;
        }

        public int GetExpReward() {
            foreach (Reward reward in Rewards) {
                if (reward is XpReward) {
                    return reward.Amount;
                }
            }
            return 0;
        }
    }
}
