/*
 * A tutorial state that, when started, creates one copy of the dialog prefab set on its template;
 * Cleanup keeps the base class's empty default.
 */
using CalvoTra.DuelingBlades.Tutorial;

namespace CalvoTra.DuelingBlades.Tutorial.Combat.Actions {

    public class NGUIDialogEntity : NGUITutorialStateImpl<NGUIDialogTemplate> {

        public NGUIDialogEntity(NGUIDialogTemplate template) : base(template) {
        }


        public override void Start() {
            UnityEngine.Object.Instantiate(template.DialogPrefab);
        }
    }

}
