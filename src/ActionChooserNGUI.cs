/*
 * Binds the battle room's scene buttons to action holders and shows the turn hint prompts and the
 * confirm panel that fit the action just chosen. The Initialize methods wrap each button or skill
 * slot GameObject in an ActionItemNGUI and hand it to its holder. OnChooseAction records the
 * chosen id in lastActionId and switches hints. SetActive shows or hides the action bars and uses
 * lastActionId to pick or clear the hint. PromptConfirmTurn clears the hints and opens the confirm
 * panel.
 */
using CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI;
using CalvoTra.DuelingBlades.Skills;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Overrides the ActionChooserGUI callbacks; the four serializable groups below hold the scene
/// objects each method toggles or binds.
/// </summary>
public class ActionChooserNGUI : ActionChooserGUI
{
    public TurnHintPrompts TurnHintObjects;
    public ConfirmPanelPrompt ConfirmPanel;
    public SkillActionGroup SkillActionObjects;
    public RegularActionGroup RegularActionObjects;

    /// <summary>
    /// Starts as Confirm so the first Show(true) shows the default start-of-turn prompt.
    /// </summary>
    private int lastActionId = ActionIds.CONFIRM_ACTION_ID;

    /// <summary>
    /// Toggles the skill bar, skill slider and regular bar together, then passes the same flag on
    /// so the hint matches the last chosen action.
    /// </summary>
    public override void SetActive(bool active)
    {
        // Confirm panel and prompt visibility are handled separately, through
        // HandleDisplayMessageUpdate and PromptConfirmTurn.
        SkillActionObjects.SkillActionBar.SetActiveRecursively(active);
        SkillActionObjects.SkillSliderItems.SetActiveRecursively(active);
        RegularActionObjects.RegularActionBar.SetActiveRecursively(active);
        HandleDisplayMessageUpdate(active);
    }

    public override void InitializeRegularActionHolders(IEnumerable<ActionItemHolder> regularActionItemHolders)
    {
        // Panels are activated during setup so the buttons inside them exist while being bound,
        // then the confirm panel is hidden again.
        TurnHintObjects.promptPanelParent.active = true;
        ConfirmPanel.ConfirmPanel.SetActiveRecursively(true);
        // Holders whose actionId matches no case get no button and are skipped silently.
        foreach (ActionItemHolder a in regularActionItemHolders) {
            switch (a.actionId) {
                case ActionIds.ATTACK_ACTION_ID:
                    // Attack and no-attack buttons sit in the skill bar, so they show and hide
                    // with the skills.
                    PrepareRegularActionItem(a, SkillActionObjects.btnAttackAction);
                    break;
                case ActionIds.MOVE_ACTION_ID:
                    PrepareRegularActionItem(a, RegularActionObjects.btnMoveAction);
                    break;
                case ActionIds.CHARGE_ACTION_ID:
                    PrepareRegularActionItem(a, RegularActionObjects.btnChargeAction);
                    break;
                case ActionIds.CONFIRM_ACTION_ID:
                    PrepareRegularActionItem(a, ConfirmPanel.ConfirmButton);
                    break;
                case ActionIds.RESET_ACTION_ID:
                    // Reset alone goes through PrepareResetActionItem, which also links the
                    // confirm panel's reset button.
                    PrepareResetActionItem(a, RegularActionObjects.btnResetAction);
                    break;
                case ActionIds.NO_ATTACK_ACTION_ID:
                    PrepareRegularActionItem(a, SkillActionObjects.btnNoAttackAction);
                    break;
            }
        }
        ConfirmPanel.ConfirmPanel.SetActiveRecursively(false);
    }

    /// <summary>
    /// Runs inside InitializeRegularActionHolders, while the confirm panel is still active.
    /// </summary>
    private void PrepareResetActionItem(ActionItemHolder actionItemHolder, GameObject actionItem) {
        ActionItemNGUI btn = PrepareRegularActionItem(actionItemHolder, actionItem);
        // The reset button in the confirm panel mirrors the regular reset button.
        btn.RegisterClonedItems(new GameObject[] { ConfirmPanel.ResetButton });
    }

    /// <summary>
    /// Every regular button is initialized and made active before its holder gets it; the wrapper
    /// is returned so callers can add to it.
    /// </summary>
    private ActionItemNGUI PrepareRegularActionItem(ActionItemHolder actionItemHolder, GameObject btnActionItem) {
        ActionItemNGUI btn = new ActionItemNGUI(btnActionItem);
        btn.Initialize();
        btn.SetActive(true);
        actionItemHolder.SetActionItem(btn);
        return btn;
    }

    /// <summary>
    /// Each skill holder's slot, picked by s.Index, gets the skill's icon sprite before it is
    /// wrapped and bound.
    /// </summary>
    public override void InitializeSkillActionHolders(IEnumerable<SkillActionItemHolder> skillActionItemHolders)
    {
        foreach (SkillActionItemHolder s in skillActionItemHolders) {
            // s.Index is assumed to be a valid index into btnSkillSlots, which needs one slot per
            // skill position.
            GameObject skillActionItem = SkillActionObjects.btnSkillSlots[s.Index];
            // The first UISprite found among the slot's children is treated as the icon;
            // UpdateUVs(true) refreshes it after the name change.
            UISprite iconSprite = skillActionItem.GetComponentInChildren<UISprite>();
            iconSprite.spriteName = s.skill.TextureIconFileName;
            iconSprite.UpdateUVs(true);
            Debug.Log("Sprite script's new sprite: " + iconSprite.sprite.name);
            ActionItemNGUI btn = new ActionItemNGUI(skillActionItem);
            btn.Initialize();
            s.SetActionItem(btn);
            // Skill buttons not enabled as actions start inactive.
            btn.SetActive(s.ActionEnabled && s.IsAction);
        }
    }

    /// <summary>
    /// Empty slots share btnSkillSlots with skills, indexed the same way; they are always left
    /// active.
    /// </summary>
    public override void InitializeEmptyActionHolders(IEnumerable<EmptyActionItemHolder> emptyActionItemHolders)
    {
        foreach (EmptyActionItemHolder e in emptyActionItemHolders) {
            GameObject skillActionItem = SkillActionObjects.btnSkillSlots[e.Index];
            // For example, Locked true gives SkillLockedSpriteName, "Skill_icon_locked" by
            // default, and Locked false gives "Skill_icon_empty".
            string spriteName = e.Locked ? SkillActionObjects.SkillLockedSpriteName : SkillActionObjects.SkillEmptySpriteName;
            UISprite iconSprite = skillActionItem.GetComponentInChildren<UISprite>();
            iconSprite.spriteName = spriteName;
            iconSprite.UpdateUVs(true);
            ActionItemNGUI btn = new ActionItemNGUI(skillActionItem);
            btn.Initialize();
            btn.SetActive(true);
            e.SetActionItem(btn);
        }
    }

    public override void OnChooseAction(int actionId)
    {
        // Stored before the switch so a later SetActive call can pick the follow-up hint.
        lastActionId = actionId;
        switch (actionId) {
            case ActionIds.MOVE_ACTION_ID:
                TurnHintObjects.movePrompt.SetActiveRecursively(true);
                break;
            case ActionIds.CONFIRM_ACTION_ID:
                ConfirmPanel.ConfirmPanel.SetActiveRecursively(false);
                HideDisplayMessages();
                break;
            case ActionIds.NO_ATTACK_ACTION_ID:
            // Charge and no-attack change no hint here; the confirm panel prompt is handled by the
            // controller.
            case ActionIds.CHARGE_ACTION_ID:
                break;
            case ActionIds.RESET_ACTION_ID:
                ConfirmPanel.ConfirmPanel.SetActiveRecursively(false);
                HideDisplayMessages();
                TurnHintObjects.defaultStartTurnPrompt.SetActiveRecursively(true);
                break;
            // Any id without its own case lands here, including ATTACK_ACTION_ID and skill ids,
            // and shows the attack direction prompt.
            default:
                TurnHintObjects.attackDirectionPrompt.SetActiveRecursively(true);
                break;
        }
    }

    /// <summary>
    /// Clears all four hints first, so only the confirm panel shows.
    /// </summary>
    public override void PromptConfirmTurn()
    {
        HideDisplayMessages();
        ConfirmPanel.ConfirmPanel.SetActiveRecursively(true);
    }

    /// <summary>
    /// Called from SetActive. Reopening after an action other than confirm or move, such as charge,
    /// leaves the hints as they were. Closing always hides all hints, whatever lastActionId holds.
    /// </summary>
    private void HandleDisplayMessageUpdate(bool baseGuiActive)
    {
        Debug.LogWarning("Handling display msg update: " + baseGuiActive + " + lastAction : " + lastActionId);
        // Reopening after Confirm starts a new turn; reopening after a move swaps the move hint
        // for the attack hint.
        if (baseGuiActive && lastActionId == ActionIds.CONFIRM_ACTION_ID)
        {
            TurnHintObjects.defaultStartTurnPrompt.SetActiveRecursively(true);
        }
        else if(baseGuiActive && lastActionId == ActionIds.MOVE_ACTION_ID) {
            TurnHintObjects.movePrompt.SetActiveRecursively(false);
            TurnHintObjects.attackPrompt.SetActiveRecursively(true);
        }
        else if (!baseGuiActive)
        {
            HideDisplayMessages();
        }
    }

    /// <summary>
    /// Touches only the four hint prompts, not promptPanelParent or the confirm panel.
    /// </summary>
    private void HideDisplayMessages() {
        TurnHintObjects.defaultStartTurnPrompt.SetActiveRecursively(false);
        TurnHintObjects.movePrompt.SetActiveRecursively(false);
        TurnHintObjects.attackDirectionPrompt.SetActiveRecursively(false);
        TurnHintObjects.attackPrompt.SetActiveRecursively(false);
    }


    /// <summary>
    /// Serializable so Unity shows these groups as editable fields of this component.
    /// </summary>
    [Serializable]
    public class SkillActionGroup {
        public GameObject SkillActionBar;
        public GameObject SkillSliderItems;
        /// <summary>
        /// One slot per skill position, addressed by the Index of both skill and empty holders.
        /// </summary>
        public GameObject[] btnSkillSlots;
        public GameObject btnAttackAction;
        public GameObject btnNoAttackAction;
        /// <summary>
        /// Defaults that can be overridden per scene; only InitializeEmptyActionHolders reads these
        /// two names.
        /// </summary>
        public String SkillEmptySpriteName = "Skill_icon_empty";
        public String SkillLockedSpriteName = "Skill_icon_locked";
    }

    [Serializable]
    public class RegularActionGroup {
        public GameObject RegularActionBar;
        public GameObject btnMoveAction;
        public GameObject btnChargeAction;
        public GameObject btnResetAction;
    }

    [Serializable]
    public class TurnHintPrompts {
        /// <summary>
        /// Turned on in InitializeRegularActionHolders and never turned off by this class; the
        /// individual prompts under it are what get toggled.
        /// </summary>
        public GameObject promptPanelParent;
        public GameObject attackDirectionPrompt;
        public GameObject attackPrompt;
        public GameObject defaultStartTurnPrompt;
        public GameObject movePrompt;
    }

    [Serializable]
    public class ConfirmPanelPrompt {
        /// <summary>
        /// Root object shown by PromptConfirmTurn and hidden on confirm or reset. ConfirmButton is
        /// bound to the confirm action, and ResetButton is registered as a clone of the regular
        /// reset button.
        /// </summary>
        public GameObject ConfirmPanel;
        public GameObject ConfirmButton;
        public GameObject ResetButton;
    }

}
