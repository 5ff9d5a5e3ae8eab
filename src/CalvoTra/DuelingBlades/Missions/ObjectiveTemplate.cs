/*
 * Defines one objective. Id must be at least 1, because MissionServiceImpl reads status[Id - 1],
 * and Completions is the success count that finishes the objective.
 */
namespace CalvoTra.DuelingBlades.Missions {
    public class ObjectiveTemplate {
        public byte Id;
        public string Description;
        public int Completions;

        public ObjectiveTemplate(byte id, string description, int completions) {
            this.Id = id;
            this.Description = description;
            this.Completions = completions;
        }

        public override string ToString() {
            return "Objective: id=" + Id + ", completions=" + Completions;
        }
    }
}
