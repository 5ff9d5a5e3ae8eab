/*
 * Immutable pair of a device model name and a disabled flag, both fixed once the constructor runs.
 */
namespace CalvoTra.DuelingBlades.Misc {
    public class TestedDeviceSetting {
        public readonly string ModelName;

        public readonly bool IsDisabled;

        public TestedDeviceSetting(string modelName, bool isDisabled) {
            this.ModelName = modelName;
            this.IsDisabled = isDisabled;
        }
    }
}
