/*
 * Queues the client-side playback of a battle turn so that each step (movement, skills, EP
 * payment, clashes, caltrops, reveals, turn finalisation) starts only after the previous one
 * reports completion. Each public Execute* method wraps its arguments in an Executable and hands
 * it to one shared ActionsGroupExecutor. The executor runs the step at once when idle, or
 * otherwise appends it to a first-in, first-out list. A step ends by calling ExecutionFinished,
 * either right away or from a GlobalTimer callback, and that call is what starts the next queued
 * step. The battleField, battleFieldCallbacks, globalTimer and analyticsService fields must be set
 * before the methods that use them are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Skills.Effects;
using CalvoTra.UnityCommons.Analytics;

namespace CalvoTra.DuelingBlades.BattleRoom.Managers {
    public class TurnManager {
        /// <summary>
        /// Single executor shared by every step this manager schedules; steps run in the order the
        /// Execute* methods were called.
        /// </summary>
        private ActionsGroupExecutor executor = new ActionsGroupExecutor();

        public BattleField battleField;
        public BattleRoomCallbacks battleFieldCallbacks;
        public GlobalTimer globalTimer;

        public AnalyticsService analyticsService;

        public byte LastClashingOponnent;

        public TurnManager() {
        }

        public void ExecuteMoveActions(List<CalvoTra.DuelingBlades.Player.Action.Action> moveActions) {
            // The group starts all movement actions at once and holds the queue until the longest
            // action time has elapsed.
            executor.ScheduleExecution(new MovementActionsGroup(moveActions, globalTimer, executor));
        }

        public void ExecuteSkillActions(List<CalvoTra.DuelingBlades.Player.Action.Action> skillActions) {
            executor.ScheduleExecution(new SkillActionsGroup(skillActions, globalTimer, executor));
        }

        public void ExecuteConsumeCostActions(List<TurnResultUpdate> turnResultUpdates) {
            // This step finishes synchronously, so a step queued behind it starts within the same
            // call chain.
            executor.ScheduleExecution(new ConsumeCostAction(battleField, turnResultUpdates, executor));
        }

        public void ExecuteFinalizeTurn(List<TurnResultUpdate> turnResultUpdates, List<Effect> effects) {
            executor.ScheduleExecution(new FinalizeTurnAction(battleField, turnResultUpdates, effects, executor));
        }

        public void ExecuteClashStart(UnityEngine.GameObject activePlayer, UnityEngine.GameObject oponent) {
            // Only raises the clash-start broadcast and then finishes at once; the queue does not
            // wait for the clash itself.
            executor.ScheduleExecution(new ClashStartAction(battleFieldCallbacks, executor, activePlayer, oponent));
        }

        public void ExecuteClashEnd(bool activePlayerWon, bool oponentWon, int playerScore, int oponentScore) {
            executor.ScheduleExecution(new ClashEndActions(battleFieldCallbacks, globalTimer, executor, activePlayerWon, oponentWon, playerScore, oponentScore));

            // The clash is logged when its end is scheduled, not when the broadcast later runs, so
            // it is recorded even while earlier steps are still queued.
            analyticsService.LogClash(playerScore);
        }

        public void ExecuteSpawnCaltrop() {
            // The queue is blocked for 1500 before the caltrops actually appear.
            executor.ScheduleExecution(new SpawnCaltropAction(battleField, globalTimer, executor));
        }

        public void ExecuteRemoveStaticObjects() {
            executor.ScheduleExecution(new RemoveStaticObjectsAction(battleField, executor));
        }

        public void ExecuteUnHidePlayers() {
            // Reveal step; it waits 1500 only if at least one creature becomes visible.
            executor.ScheduleExecution(new UnHidePlayersAction(battleField, executor, globalTimer));
        }

        private void execute(IEnumerable<CalvoTra.DuelingBlades.Player.Action.Action> actions) {
            foreach (CalvoTra.DuelingBlades.Player.Action.Action action in actions) {
                action.executeAction();
            }
        }

        /// <summary>
        /// MovementActions can be executed in parallel. 
        /// The execution time of this type of action is the execution time of the slowest action.
        /// TurnManager only calls the next ActionGroup after the slowest action is completed.
        /// </summary>
        private class ActionsGroupExecutor {

            /// <summary>
            /// True from the moment a step starts until it calls ExecutionFinished; while it is
            /// set, new steps are queued instead of run.
            /// </summary>
            private bool inExecution;

            /// <summary>
            /// Pending steps in arrival order; the head is taken first.
            /// </summary>
            private LinkedList<Executable> toExecute = new LinkedList<Executable>();

            /// <summary>
            /// A step scheduled from inside a running step's Execute is queued, because the flag is
            /// already set at that point.
            /// </summary>
            internal void ScheduleExecution(Executable aGroup) {
                if (inExecution) {
                    Queue(aGroup);
                } else {
                    Execute(aGroup);
                }
            }

            private void Execute(Executable aGroup) {
                // The flag is set before Execute so that a step finishing synchronously can clear
                // it and start the next step from within this same call.
                inExecution = true;
                aGroup.Execute();
            }

            private void Queue(Executable aGroup) {
                toExecute.AddLast(aGroup);
            }

            /// <summary>
            /// Clears the flag, then removes the head of the queue and runs it. With synchronous
            /// steps this recurses: two queued instant steps both run inside one call. With an
            /// empty queue the executor simply becomes idle.
            /// </summary>
            internal void ExecutionFinished() {
                inExecution = false;
                if (toExecute.Count > 0) {
                    Executable next = toExecute.First.Value;
                    toExecute.RemoveFirst();
                    Execute(next);
                }
            }
        }

        /// <summary>
        /// Base for every queued step: Execute starts the work, and the inherited ExecutionFinished
        /// releases the executor for the next step.
        /// </summary>
        private abstract class Executable {

            protected ActionsGroupExecutor executor;

            public Executable(ActionsGroupExecutor executor) {
                this.executor = executor;
            }

            internal abstract void Execute();

            protected void ExecutionFinished() {
                executor.ExecutionFinished();
            }

        }

        /// <summary>
        /// A step that owns a list of player actions and can start them all in list order.
        /// </summary>
        private abstract class ActionsGroup : Executable {

            protected List<CalvoTra.DuelingBlades.Player.Action.Action> actions;

            public ActionsGroup(List<CalvoTra.DuelingBlades.Player.Action.Action> actions, ActionsGroupExecutor executor)
                : base(executor) {
                this.actions = actions;
            }

            protected void ExecuteActions() {
                foreach (CalvoTra.DuelingBlades.Player.Action.Action action in actions) {
                    action.executeAction();
                }

            }

        }

        /// <summary>
        /// Starts all of its actions together and then schedules its own completion after the
        /// longest action time.
        /// </summary>
        private abstract class TimeConstrainedActionsGroup : ActionsGroup {

            private GlobalTimer globalTimer;

            public TimeConstrainedActionsGroup(List<CalvoTra.DuelingBlades.Player.Action.Action> actions, GlobalTimer globalTimer, ActionsGroupExecutor executor)
                : base(actions, executor) {
                this.globalTimer = globalTimer;
            }

            internal override void Execute() {
                // Example: actions with times 400, 900 and 650 start together and the step
                // finishes after 900; an empty list gives a delay of 0.
                ExecuteActions();
                ScheduleFinish(CalculateActionsTime());
            }

            private float CalculateActionsTime() {
                // Starting the maximum at 0 keeps the delay from ever going below 0.
                float timeMax = 0f;
                foreach (CalvoTra.DuelingBlades.Player.Action.Action action in actions) {
                    timeMax = UnityEngine.Mathf.Max(timeMax, action.GetActionTime());
                }
                UnityEngine.Debug.Log("ActionGroup time: " + timeMax);
                return timeMax;
            }

            protected void ScheduleFinish(float timeInMs) {
                // When the timer fires, ExecutionFinished advances the executor to the next step.
                globalTimer.registerTimerEvent(new TimerEventCall(ExecutionFinished), timeInMs);
            }
        }

        private class MovementActionsGroup : TimeConstrainedActionsGroup {

            public MovementActionsGroup(List<CalvoTra.DuelingBlades.Player.Action.Action> actions, GlobalTimer globalTimer, ActionsGroupExecutor executor)
                : base(actions, globalTimer, executor) {

            }

        }

        private class SkillActionsGroup : TimeConstrainedActionsGroup {
            public SkillActionsGroup(List<CalvoTra.DuelingBlades.Player.Action.Action> actions, GlobalTimer globalTimer, ActionsGroupExecutor executor)
                : base(actions, globalTimer, executor) {
            }

            internal override void Execute() {
                // Runs the timed actions first, then tells the action chooser display to remove
                // its fans. The display is looked up by name on every run, so that object must
                // exist in the scene while skills play.
                base.Execute();
                UnityEngine.GameObject.Find(ActionChooserDisplay.ACTION_CHOOSER_GUI_NAME)
                                      .GetComponent<ActionChooserDisplay>()
                                      .DestroyFansWithDelay();
            }
        }

        private class ClashStartAction : Executable {
            private BattleRoomCallbacks battleFieldCallbacks;

            private UnityEngine.GameObject activePlayer;
            private UnityEngine.GameObject oponent;

            public ClashStartAction(BattleRoomCallbacks battleFieldCallbacks, ActionsGroupExecutor executor,
                                    UnityEngine.GameObject activePlayer, UnityEngine.GameObject oponent)
                : base(executor) {
                this.activePlayer = activePlayer;
                this.oponent = oponent;

                this.battleFieldCallbacks = battleFieldCallbacks;
            }

            internal override void Execute() {
                battleFieldCallbacks.BroadcastStartClashMiniGameEvent(activePlayer, oponent);
                // Finishes right after the broadcast, so the next queued step may start before any
                // clash mini-game completes.
                ExecutionFinished();
            }
        }

        private class ClashEndActions : Executable {
            private BattleRoomCallbacks battleFieldCallbacks;
            private GlobalTimer globalTimer;

            private bool activePlayerWon;
            private bool oponentWon;
            private int playerScore;
            private int oponentScore;

            public ClashEndActions(BattleRoomCallbacks battleFieldCallbacks, GlobalTimer globalTimer,
                                   ActionsGroupExecutor executor,
                                   bool activePlayerWon, bool oponentWon, int playerScore, int oponentScore)
                : base(executor) {
                this.battleFieldCallbacks = battleFieldCallbacks;
                this.globalTimer = globalTimer;
                this.activePlayerWon = activePlayerWon;
                this.oponentWon = oponentWon;
                this.playerScore = playerScore;
                this.oponentScore = oponentScore;
            }

            internal override void Execute() {
                battleFieldCallbacks.BroadcastEndClashEvent(activePlayerWon, oponentWon, playerScore, oponentScore);
                // Holds the queue for 1500 after the end-of-clash broadcast.
                ScheduleFinish(1500f);
            }

            protected void ScheduleFinish(float timeInMs) {
                globalTimer.registerTimerEvent(new TimerEventCall(ExecutionFinished), timeInMs);
            }
        }

        private class SpawnCaltropAction : Executable {
            private BattleField battleField;

            private GlobalTimer globalTimer;

            public SpawnCaltropAction(BattleField battleField, GlobalTimer globalTimer, ActionsGroupExecutor executor)
                : base(executor) {
                this.battleField = battleField;
                this.globalTimer = globalTimer;
            }

            internal override void Execute() {
                // Both the spawn and the completion happen inside the timer callback, so nothing
                // changes and the queue stays blocked for the whole 1500 delay.
                globalTimer.registerTimerEvent(new TimerEventCall(() => {
                    battleField.SpawnCaltrops();
                    ExecutionFinished();
                }), 1500f);
            }
        }

        private class RemoveStaticObjectsAction : Executable {
            private BattleField battleField;

            public RemoveStaticObjectsAction(BattleField battleField, ActionsGroupExecutor executor) : base(executor) {
                this.battleField = battleField;
            }

            internal override void Execute() {
                battleField.RemoveStaticObjects();
                ExecutionFinished();
            }
        }

        private class UnHidePlayersAction : Executable {
            private BattleField battleField;

            private GlobalTimer globalTimer;

            public UnHidePlayersAction(BattleField battleField, ActionsGroupExecutor executor, GlobalTimer globalTimer) : base(executor) {
                this.battleField = battleField;
                this.globalTimer = globalTimer;
            }

            internal override void Execute() {
                // Each run takes one off every hidden creature's HideDuration, and a creature is
                // revealed once the value reaches 0 or less. Example: a creature with HideDuration
                // 2 stays hidden after the first run (1) and reappears on the second (0).
                bool foundHiddenPlayers = false;
                foreach (Creature.GameCreature others in battleField.Creatures) {
                    var battleInfo = others.BattleInfo;
                    if (battleInfo.Hidden)
                    {
                        battleInfo.HideDuration--;
                        if (battleInfo.HideDuration <= 0)
                        {
                            battleInfo.Hidden = false;
                            // The reveal is shown by triggering the teleport-in action on the
                            // creature's PlayerControl.
                            others.CreatureGameObject.GetComponent<PlayerControl>().ExecuteAction("DoTeleportIn");
                            foundHiddenPlayers = true;
                        }
                    }
                }

                // The 1500 wait gives the teleport-in time to play before the next step; if nobody
                // was revealed, the step ends at once.
                if (foundHiddenPlayers)
                {
                    ScheduleFinish(1500f);
                }
                else
                {
                    ExecutionFinished();
                }
            }

            protected void ScheduleFinish(float timeInMs)
            {
                globalTimer.registerTimerEvent(new TimerEventCall(ExecutionFinished), timeInMs);
            }
        }

        private class FinalizeTurnAction : Executable {

            private readonly BattleField battleField;
            private readonly List<TurnResultUpdate> turnResultUpdates;
            private readonly List<Effect> effects;

            public FinalizeTurnAction(BattleField battleField, List<TurnResultUpdate> turnResultUpdates, List<Effect> effects,
                                      ActionsGroupExecutor executor) : base(executor) {
                this.battleField = battleField;
                this.turnResultUpdates = turnResultUpdates;
                this.effects = effects;
            }

            internal override void Execute() {
                // Starts every effect first, then replaces each listed player's affecting skills;
                // the step completes synchronously.
                foreach (Effect effect in effects) {
                    effect.Start();
                }

                foreach (TurnResultUpdate turnResultUpdate in turnResultUpdates) {
                    // PlayerId is used directly as the index into battleField.Creatures.
                    Creature.GameCreature player = battleField.Creatures[turnResultUpdate.PlayerId];
                    player.BattleInfo.AffectingSkills.SetAffectingSkills(turnResultUpdate.AffectingSkills);
                }

                ExecutionFinished();

            }

        }

        private class ConsumeCostAction : Executable {

            private readonly BattleField battleField;
            private readonly List<TurnResultUpdate> turnResultUpdates;

            public ConsumeCostAction(BattleField battleField, List<TurnResultUpdate> turnResultUpdates, ActionsGroupExecutor executor) : base(executor) {
                this.battleField = battleField;
                this.turnResultUpdates = turnResultUpdates;
            }

            internal override void Execute() {
                foreach (TurnResultUpdate turnResultUpdate in turnResultUpdates) {
                    Creature.GameCreature player = battleField.Creatures[turnResultUpdate.PlayerId];
                    // EP is overwritten with the value from the update rather than having a cost
                    // subtracted locally.
                    player.BattleInfo.PlayerStatus.CurrentEp = turnResultUpdate.CurrentEp;
                }
                ExecutionFinished();
            }
        }
    }

}
