/*
 * Abstract view that ActionChooserController drives, receiving the regular, skill and empty slot
 * holders once at setup and then shows, choices and confirmation prompts.
 */
using CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI;
using System.Collections.Generic;
using UnityEngine;

public abstract class ActionChooserGUI : MonoBehaviour {

    public abstract void SetActive(bool active);
    public abstract void InitializeRegularActionHolders(IEnumerable<ActionItemHolder> regularActionItemHolders);
    public abstract void InitializeSkillActionHolders(IEnumerable<SkillActionItemHolder> skillActionItemHolders);
    public abstract void InitializeEmptyActionHolders(IEnumerable<EmptyActionItemHolder> emptyActionItemHolders);
    public abstract void OnChooseAction(int actionId);
    /// <summary>
    /// Called once a turn's requests are complete, after attack, charge, no-attack or a full set of
    /// requests.
    /// </summary>
    public abstract void PromptConfirmTurn();
}
