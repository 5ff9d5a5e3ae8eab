/*
 * Abstract base for tutorial states built from an ActionTemplate. It stores the template and
 * reports the template's TutorialStateName as the state's name. Subclasses must supply Start;
 * Cleanup does nothing unless overridden.
 */
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial {
    public abstract class NGUITutorialStateImpl<T> : TutorialState where T : ActionTemplate {
        protected readonly T template;

        protected NGUITutorialStateImpl(T template) {
            this.template = template;
        }


        public string StateName {
            get { return template.TutorialStateName; }
        }

        public ActionTemplate ActionTemplate {
            get { return template; }
        }

        public abstract void Start();

        public virtual void Cleanup() {
        }
    }
}
