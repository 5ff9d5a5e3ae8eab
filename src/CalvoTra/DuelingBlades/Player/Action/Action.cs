/*
 * Base for creature actions. Subclasses implement executeAction and call BroadcastCompletedAction
 * when they finish, which notifies OnCompletedAction subscribers. GetActionTime returns 0 unless a
 * subclass overrides it.
 */
using System;
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Player.Action {

    public abstract class Action {
    
        public delegate void CompletedAction();
        public event CompletedAction OnCompletedAction;
        
        protected readonly GameCreature owner;
        
        protected Action(GameCreature owner) {
            this.owner = owner;
        }
        
        public abstract void executeAction();
        
        protected void BroadcastCompletedAction() {
            // Raises the event only when it has subscribers, so that no null delegate is invoked.
            if (OnCompletedAction != null) {
                OnCompletedAction();
            }
        }

        public virtual float GetActionTime() {
            return 0.0f;
        }
        
        public override string ToString() {
            return "Action owner= " + owner;
        }
    }

}
