/*
 * Pairs a mission template with a completion count; MissionServiceImpl overwrites Completions when
 * that mission is completed again.
 */
namespace CalvoTra.DuelingBlades.Missions {
    public class CompletedMission {
        public MissionTemplate MissionTemplate;
        public byte Completions;

        public CompletedMission(MissionTemplate missionTemplate, byte completions) {
            this.MissionTemplate = missionTemplate;
            this.Completions = completions;
        }
    }
}
