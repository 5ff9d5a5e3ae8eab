/*
 * Turns the player's turn choices into action requests. SetPlayer fills the actions dictionary
 * with one ActionItemHolder per regular action and one per skill slot, keyed by action id. A
 * chosen holder calls back into ActionChoosed, which passes the id to the move, charge, attack,
 * skill, reset or confirm handler. Each handler enables, disables and selects holders according to
 * what the request handler already holds. The Register methods take the position or direction
 * picked later and add the request, prompting for confirmation once the turn can take no more
 * actions. Cleanup removes the subscriptions that SetPlayer adds.
 */
using System.Collections.Generic;
using UnityEngine;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.DuelingBlades.Skills;
using System.Linq;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;

public class ActionChooserController : MonoBehaviour, ActionChoosedListener {

    /// <summary>
    /// Regular actions use ids -1 to -6, because IsSkillActionId treats any id of 0 or more, or of
    /// -10 or less, as a skill slot.
    /// </summary>
    private const int ATTACK = -1;
    private const int MOVE = -2;
    private const int CHARGE = -3;
    private const int CONFIRM = -4;
    private const int RESET = -5;
    private const int NO_ATTACK = -6;

    private PlayerControlGUI pcg;
    private RequestHandler requestHandler;
    private ActionChooserGUI actionChooserGui;
    /// <summary>
    /// These field initializers read their collaborators from DuelingBladesInjector when the
    /// component is created, not when SetPlayer runs.
    /// </summary>
    private ActionShortcutsConfig shortcutConfig = DuelingBladesInjector.ActionShortcutsConfig;

    /// <summary>
    /// Holds every holder by action id: the six regular ones, each equipped skill under its
    /// SkillId, and each empty slot under -10 - 10 * slot.
    /// </summary>
    private Dictionary<int, ActionItemHolder> actions = new Dictionary<int, ActionItemHolder>();

    private static readonly int MAX_SKILLS = 8;

    private TooltipHandler tooltipHandler = DuelingBladesInjector.TooltipHandler;
    private BattleField battleField = DuelingBladesInjector.BattleField;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

    /// <summary>
    /// Raised with every chosen id, skills included, before ActionChoosed handles it.
    /// </summary>
    public event OnActionRequest OnActionRequest;
    
    public void SetRequestHandler(RequestHandler rh) {
        this.requestHandler = rh;
    }

    /// <summary>
    /// Call SetRequestHandler before any action can be chosen, since the action handlers use
    /// requestHandler without a null check.
    /// </summary>
    public void SetPlayer(PlayerControlGUI pcg) {

        this.pcg = pcg;

        actionChooserGui = GameObject.Find("BattleFieldGUI").GetComponent<ActionChooserGUI>();

        // At this point only the regular holders are in actions, so this loop subscribes just
        // those; prepareSkill subscribes each skill holder itself, and empty holders are never
        // subscribed.
        prepareRegularActions();
        foreach (ActionItemHolder a in actions.Values) {
            a.OnActionChosed += new ActionItemHolder.ActionChosedEvent(ActionChoosed);
        }
        actionChooserGui.InitializeRegularActionHolders(actions.Values);
        ActionItemHolder[] skillActions = prepareSkills();
        actionChooserGui.InitializeSkillActionHolders(skillActions.OfType<SkillActionItemHolder>());
        actionChooserGui.InitializeEmptyActionHolders(skillActions.OfType<EmptyActionItemHolder>());
        Show(false);

        // Whenever EP changes, skill availability is checked again; Cleanup removes this handler.
        GlobalEventManager.OnEpChanged += ReCheckSkillActions;
    }

    public void Cleanup() {
        Debug.Log("Cleanup called!");
        foreach (ActionItemHolder a in actions.Values) {
            // Removing a handler that was never added, as for empty slot holders, does nothing in
            // C#.
            a.OnActionChosed -= new ActionItemHolder.ActionChosedEvent(ActionChoosed);
            a.Cleanup();
        }
        actions.Clear();

        GlobalEventManager.OnEpChanged -= ReCheckSkillActions;
    }

    public void ActionChoosed(int actionId) {
        Debug.Log("ACTION CHOOOSED: " + actionId);
        if (OnActionRequest != null) {
            OnActionRequest(actionId);
        }
        // Any id that is not one of the six regular constants falls to default and is handled as a
        // skill id.
        switch (actionId) {
            case RESET:
                ClearStatus();
                requestHandler.ClearRequests();
                pcg.ResetButton();
                Show(true);
                break;
            case CONFIRM:
                ClearStatus();
                Show(false);
                // This runs before sending, so skills in the outgoing requests lose their
                // first-use marker even if sending fails.
                updateFirstTimeUsedSkills();
                // If sending succeeds the player's button moves to its end state; otherwise it is
                // reset so the turn can be chosen again.
                if (requestHandler.SendRequestsToServer()) {
                    pcg.EndButton();
                }
                else {
                    pcg.ResetButton();
                }
                break;
            case MOVE:
                MoveActionRequested();
                break;
            case CHARGE:
                ChargeActionRequested();
                break;
            case ATTACK:
                AttackActionRequested();
                break;
            case NO_ATTACK:
                Show(false);
                actionChooserGui.PromptConfirmTurn();
                break;
            default:
                SkillActionRequested(actionId);
                break;
        }
        actionChooserGui.OnChooseAction(actionId);
    }

    private void updateFirstTimeUsedSkills() {
        foreach (ActionRequest a in requestHandler.Requests) {
            SkillActionRequest sar = a as SkillActionRequest;
            if ((sar != null) 
                    && charactersDataContainer.ActivePlayer.PlayerSkills.SkillsNeverUsedBefore.Remove(sar.SkillId)) {
                SkillActionItemHolder sai = actions[sar.SkillId] as SkillActionItemHolder;
                if (sai != null) { 
                    sai.RemoveBouncingNewObject();
                }
                else {
                    Debug.LogError("Action was called without a skill action item holder available?!");
                }
            }
        }
    }

    private void ClearStatus() {
        foreach (ActionItemHolder a in actions.Values) {
            a.SetSelected(false);
        }
        // After clearing every selection, EnableActions restores each holder's availability from
        // the player's current state.
        EnableActions();
    }

    public void Show(bool show) {
        ShowActions(show);
        ShowSkills(show);
        actionChooserGui.SetActive(show);
    }

    private void ShowActions(bool show) {
        foreach (ActionItemHolder a in actions.Values) {
            // CONFIRM is left out, so Show never changes the confirm holder's visibility.
            if (!IsSkillActionId(a.actionId) && a.actionId != CONFIRM) {
                a.Show(show);
            }
        }
    }

    private void ShowSkills(bool show) {
        foreach (ActionItemHolder a in actions.Values) {
            if (IsSkillActionId(a.actionId)) {
                a.Show(show);
            }
        }
    }

    /// <summary>
    /// Disables charge, then hides the chooser while the player picks a position, which comes back
    /// through RegisterMove.
    /// </summary>
    private void MoveActionRequested() {
        actions[CHARGE].SetEnabled(false);
        actions[MOVE].SetSelected(true);
        Show(false);
        // With a skill already requested, no further skill may be added; otherwise only skills
        // flagged as before-movement are blocked, since a move is now being chosen.
        if (requestHandler.hasSkillAction()) {
            DisableAllSkillActions();
        }
        else {
            DisableSkillsBeforeMovement();
        }
        pcg.StartMovementChoice();
    }

    /// <summary>
    /// Charge fills the whole turn: it turns off skills, attack and move, records a defend request
    /// and asks for confirmation straight away.
    /// </summary>
    private void ChargeActionRequested() {
        DisableAllSkillActions();
        actions[ATTACK].SetEnabled(false);
        actions[MOVE].SetEnabled(false);
        actions[CHARGE].SetSelected(true);
        requestHandler.RequestDefend();
        Show(false);
        actionChooserGui.PromptConfirmTurn();
    }

    private void AttackActionRequested() {
        DisableAllSkillActions();
        actions[CHARGE].SetEnabled(false);
        // A move already requested stays selected alongside the attack; without one, move is
        // disabled because no move may follow an attack.
        if (!requestHandler.hasMoveAction())
            actions[MOVE].SetEnabled(false);
        else
            actions[MOVE].SetSelected(true);
        actions[ATTACK].SetSelected(true);
        Show(false);
        // The direction picked afterwards comes back through RegisterAttack.
        pcg.StartAttackChoice();
    }

    private void SkillActionRequested(int skillId) {
        actions[CHARGE].SetEnabled(false);
        actions[ATTACK].SetEnabled(false);
        foreach (ActionItemHolder a in actions.Values) {
            if (IsSkillActionId(a.actionId)) {
                // Together these branches select the chosen skill holder and make every other
                // skill holder transparent.
                if (a.actionId == skillId) {
                    a.SetSelected(a.actionId == skillId);
                }
                else {
                    a.SetTransparent(!(a.actionId == skillId));
                }
            }
        }
        SkillActionItemHolder sai = actions[skillId] as SkillActionItemHolder;
        // Move stays available after this skill only if the skill is flagged before-movement and
        // does not block movement.
        bool isSkillBeforeMovement = sai.isSkillBeforeMovement() && !sai.BlockMovement();
        int requests = requestHandler.RequestsCount();

        if (requests == 2) { //remove the last skill and/or move request
            requestHandler.RemoveLastRequest();
        }
        else if (requests == 1) {
            // With one request that is a move, nothing is removed and the move's enabled state is
            // left as it was.
            if (requestHandler.hasSkillAction()) { //remove the last action if its a skill
                requestHandler.RemoveLastRequest();
                actions[MOVE].SetEnabled(isSkillBeforeMovement);
            }
        }
        else {
            // With no requests yet, move availability depends only on the new skill's flags.
            actions[MOVE].SetEnabled(isSkillBeforeMovement);
        }

        // Skills with an attack fan wait for a direction from the player, which arrives through
        // RegisterSkill; others are registered at once with direction 0.
        if (sai.hasAttackFan()) {
            pcg.StartSkill(sai.skill);
            Show(false);
        }
        else {
            RegisterSkill(sai.skill.SkillId, 0);
        }
    }


    public void EnableActions() {
        foreach (ActionItemHolder a in actions.Values) {
            // Each holder first takes its own availability for the player; then charge and attack
            // are forced on, and move is on unless the player is immobilized.
            a.SetEnabled(a.IsEnabled(pcg.player));
        }
        actions[CHARGE].SetEnabled(true);
        actions[ATTACK].SetEnabled(true);
        actions[MOVE].SetEnabled(CanMove());
    }

    /// <summary>
    /// EP changes can make skills affordable or not, so each skill holder's enabled state is
    /// recomputed here.
    /// </summary>
    public void ReCheckSkillActions() {
        int requests = requestHandler.RequestsCount();
        //Player can't edit moves anymore
        if (requests == 2) {
            return;
        }
        //Player can't edit moves but can still edit skills if no skill was picked before
        else if ((requests == 1 && requestHandler.hasMoveAction()) || requests == 0) {
            // With one request that is a move, skills flagged before-movement stay disabled even
            // when affordable; one request that is a skill matches neither branch and changes
            // nothing.
            bool newCheckForSkillBeforeMovement = (requests == 1);
            foreach (ActionItemHolder a in actions.Values) {
                if (IsSkillActionId(a.actionId)) {
                    if (a.IsEnabled(pcg.player)) {
                        if (newCheckForSkillBeforeMovement && IsSkillBeforeMovementAction(a)) {
                            a.SetEnabled(false);
                        }
                        else {
                            a.SetEnabled(true);
                        }
                    }
                    else {
                        a.SetEnabled(false);
                    }
                }
            }
        }
    }



    public void DisableAllSkillActions() {
        foreach (ActionItemHolder a in actions.Values) {
            if (IsSkillActionId(a.actionId))
                a.SetEnabled(false);
        }
    }

    /// <summary>
    /// The Dictionary indexer throws KeyNotFoundException if actionId has no holder.
    /// </summary>
    public void ForceEnableActionState(int actionId, bool enableState) {
        Debug.Log("action id: " + actionId + " new enableState : " + enableState);
        actions[actionId].SetEnabled(enableState);
    }

    private void DisableSkillsBeforeMovement() {
        foreach (ActionItemHolder a in actions.Values) {
            if (IsSkillBeforeMovementAction(a))
                a.SetEnabled(false);
        }
    }

    /// <summary>
    /// Empty slot holders fail the type check and so never count as before-movement skills.
    /// </summary>
    private bool IsSkillBeforeMovementAction(ActionItemHolder action) {
        return IsSkillActionId(action.actionId) 
            && action is SkillActionItemHolder 
            && (action as SkillActionItemHolder).isSkillBeforeMovement();
    }

    private void prepareRegularActions() {
        actions[MOVE] = new ActionItemHolder(MOVE, shortcutConfig.Shortcuts[ShortcutEntryId.ACTION_MOVE], true, true);
        actions[ATTACK] = new ActionItemHolder(ATTACK, shortcutConfig.Shortcuts[ShortcutEntryId.ACTION_ATTACK], true, true);
        actions[CHARGE] = new ActionItemHolder(CHARGE, shortcutConfig.Shortcuts[ShortcutEntryId.ACTION_CHARGE], true, true);
        actions[CONFIRM] = new ActionItemHolder(CONFIRM, shortcutConfig.Shortcuts[ShortcutEntryId.BUTTON_CONFIRM], true, true);
        actions[RESET] = new ActionItemHolder(RESET, shortcutConfig.Shortcuts[ShortcutEntryId.BUTTON_RESET], true, true);
        actions[NO_ATTACK] = new ActionItemHolder(NO_ATTACK, shortcutConfig.Shortcuts[ShortcutEntryId.BUTTON_NO_ATTACK], true, true);
    }

    private ActionItemHolder[] prepareSkills() {
        // Array index is the equipped slot, so the GUI gets the holders in slot order.
        ActionItemHolder[] skillActions = new ActionItemHolder[MAX_SKILLS];
        IEnumerable<EquippedSkill> equippedSkills = pcg.player.GetEquippedSkills();
        foreach (EquippedSkill s in equippedSkills) {
            int actionSlot = s.EquippedSlot;
            // Skills equipped in slot 8 or above get no holder at all.
            if (actionSlot >= MAX_SKILLS)
                continue;
            skillActions[actionSlot] = prepareSkill(s);
        }
        for (int i = 0; i < MAX_SKILLS; i++) {
            if (skillActions[i] == null) {
                // Empty slots above SkillEquipLevel are created locked; with SkillEquipLevel 3,
                // empty slots 0 to 3 are open and 4 to 7 locked.
                skillActions[i] = prepareEmptySkillAction(i, i > pcg.player.PlayerCommonData.SkillEquipLevel );
            }
        }
        return skillActions;
    }

    private ActionItemHolder prepareSkill(EquippedSkill equippedSkill) {
        Skill skill = equippedSkill.Skill;
        // The shortcut id is the slot plus one, so slot 0 uses the ShortcutEntryId whose value is
        // 1.
        ShortcutEntry shortcut = shortcutConfig.Shortcuts[(ShortcutEntryId)(equippedSkill.EquippedSlot + 1)];
        SkillActionItemHolder skillAIH = new SkillActionItemHolder(skill, shortcut, equippedSkill.EquippedSlot);
        actions[skill.SkillId] =  skillAIH;
        skillAIH.OnActionChosed += new ActionItemHolder.ActionChosedEvent(ActionChoosed);
        return skillAIH;
    }

    private ActionItemHolder prepareEmptySkillAction(int index, bool locked) {
        ActionItemHolder skillAIH = new EmptyActionItemHolder(index, locked);
        // Slot 0 maps to -10 and slot 7 to -80, so empty ids never collide with regular ids or
        // non-negative skill ids, and IsSkillActionId still counts them as skill slots.
        actions[-10 - 10 * index] = skillAIH;
        return skillAIH;
    }

    private bool IsSkillActionId(int actionId) {
        return (actionId >= 0 || actionId <= -10);
    }

    private bool CanMove() {
        return !pcg.player.BattleInfo.PlayerStatus.Immobilized;
    }

    internal bool RegisterMove(Vector2 position) {
        // The boundary check runs first and short-circuits, so a position outside the field never
        // reaches RequestMove.
        bool successfulMove = battleField.BattleFieldTemplate.Boundary.IsInside(position)
            && requestHandler.RequestMove(position);
        if (successfulMove) {
            Debug.Log("Moving to: " + position);
            
            // Two requests fill the turn, so confirmation is prompted; otherwise the choices are
            // shown again for the second action.
            if (requestHandler.RequestsCount() == 2) {
                actionChooserGui.PromptConfirmTurn();
            }
            else {
                Show(true);
            }
        }
        
        return successfulMove;
    }

    internal bool RegisterSkill(int skillRequestId, short direction) {
        bool successfulSkill = requestHandler.RequestSkill(skillRequestId, direction);
        if (successfulSkill) {
            int requests = requestHandler.RequestsCount();
            // With one request, a disabled move means nothing else can be added (its state was set
            // in SkillActionRequested), so the turn goes straight to confirmation.
            if (requests == 2 || (requests == 1 && !actions[MOVE].ActionEnabled)) {
                actionChooserGui.PromptConfirmTurn();
            }
        }
        return successfulSkill;
    }

    internal bool RegisterAttack(short direction) {
        Debug.Log("Registering attack : " + direction);
        bool successAttack;
        // A successful attack always prompts for confirmation, whatever else was requested.
        if (successAttack = requestHandler.RequestAttack(direction)) {
            actionChooserGui.PromptConfirmTurn();
        }
        return successAttack;
    }
}
