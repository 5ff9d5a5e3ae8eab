/*
 * Tracks progress on one objective. IsCompleted needs an exact match, so a count of 3 against
 * Completions 2 reports not completed.
 */
namespace CalvoTra.DuelingBlades.Missions {
    public class Objective {
        public ObjectiveTemplate ObjectiveTemplate;
        public byte SuccessCount;

        public Objective(ObjectiveTemplate objectiveTemplate, byte successCount) {
            this.ObjectiveTemplate = objectiveTemplate;
            this.SuccessCount = successCount;
        }

        public bool IsCompleted() {
            return SuccessCount == ObjectiveTemplate.Completions;
        }
    }
}
