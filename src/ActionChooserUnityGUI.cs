/*
 * Builds the Unity GUI buttons for the battle action chooser. Each holder passed in gets a new
 * copy of ActionItemPrefab, and that copy's ActionItemUnity component is attached with
 * SetActionItem, given a shortcut and placed at a fixed offset from ActionChooser or SkillChooser.
 * Regular actions form a row beside ActionChooser and start hidden, while skills and empty slots
 * fill a vertical bar beside SkillChooser. Skills in the active player's never-used set also get a
 * NewSkillIndicatorPrefab copy, which the skill holder places and shows along with its item.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;

public class ActionChooserUnityGUI : ActionChooserGUI
{
    /// <summary>
    /// Icon textures set in the Unity inspector; Serializable lets Unity show and save this nested
    /// group. Each regular action has an active and an inactive texture, while locked and empty
    /// slots pass one texture for both states.
    /// </summary>
    [Serializable]
    public class TexturesGroup
    {
        public Texture2D AttackTexture;
        public Texture2D AttackTextureInactive;
        public Texture2D MoveTexture;
        public Texture2D MoveTextureInactive;
        public Texture2D ChargeTexture;
        public Texture2D ChargeTextureInactive;
        public Texture2D ConfirmTexture;
        public Texture2D ConfirmTextureInactive;
        public Texture2D ResetTexture;
        public Texture2D ResetTextureInactive;
        public Texture2D LockedSkillTexture;
        public Texture2D EmptyTexture;
    }

    public TexturesGroup TextureIcons;
    public GameObject ActionItemPrefab;
    public GameObject NewSkillIndicatorPrefab;
    public GameObject ActionChooser;
    public GameObject SkillChooser;

    private TooltipHandler tooltipHandler = DuelingBladesInjector.TooltipHandler;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

    /// <summary>
    /// Only the two chooser objects are toggled. The action items are parented to the choosers'
    /// parents rather than to the choosers, so they keep their own active state.
    /// </summary>
    public override void SetActive(bool active)
    {
        ActionChooser.gameObject.active = active;
        SkillChooser.gameObject.active = active;
    }

    public override void InitializeRegularActionHolders(IEnumerable<ActionItemHolder> regularActionItemHolders)
    {
        foreach (ActionItemHolder actionHolder in regularActionItemHolders)
        {
            // Any other id, such as NO_ATTACK_ACTION_ID, matches no case. Its holder then gets no
            // item, so any later holder call that reaches ActionItem throws
            // NullReferenceException.
            switch (actionHolder.actionId)
            {
                case ActionIds.ATTACK_ACTION_ID:
                    PrepareRegularActionItem(actionHolder, TextureIcons.AttackTexture,
                        TextureIcons.AttackTextureInactive);
                    break;
                case ActionIds.MOVE_ACTION_ID:
                    PrepareRegularActionItem(actionHolder, TextureIcons.MoveTexture, TextureIcons.MoveTextureInactive);
                    break;
                case ActionIds.CHARGE_ACTION_ID:
                    PrepareRegularActionItem(actionHolder, TextureIcons.ChargeTexture,
                        TextureIcons.ChargeTextureInactive);
                    break;
                case ActionIds.CONFIRM_ACTION_ID:
                    PrepareRegularActionItem(actionHolder, TextureIcons.ConfirmTexture,
                        TextureIcons.ConfirmTextureInactive);
                    break;
                case ActionIds.RESET_ACTION_ID:
                    PrepareRegularActionItem(actionHolder, TextureIcons.ResetTexture,
                        TextureIcons.ResetTextureInactive);
                    break;
            }
        }
    }

    public override void InitializeSkillActionHolders(IEnumerable<SkillActionItemHolder> skillActionItemHolders)
    {
        foreach (SkillActionItemHolder actionHolder in skillActionItemHolders)
        {
            GameObject skillItemObject = (GameObject) Instantiate(ActionItemPrefab);
            // Parenting to SkillChooser's parent makes the item a sibling of the chooser, so
            // SetActive(false) on the chooser leaves it active.
            skillItemObject.transform.parent = SkillChooser.transform.parent;
            ActionItemUnity actionItem = skillItemObject.GetComponent<ActionItemUnity>();
            actionHolder.SetActionItem(actionItem);
            skillItemObject.transform.position = GetSkillBarPosition(actionHolder.Index);

            Skill actionId = actionHolder.skill;

            // A skill button starts active only when the holder is both enabled and an action.
            // SkillActionItemHolder's constructor sets both to true.
            actionItem.SetActive(actionHolder.ActionEnabled && actionHolder.IsAction);
            actionItem.SetShortcut(actionHolder.Shortcut);
            actionItem.SetTooltipInfo(tooltipHandler, TooltipFactory.CreateSkillTooltip(actionId));

            // This must follow SetActionItem and the position assignment above, because
            // SetBounceNewObjectInstance reads the item's position to place the indicator.
            if (charactersDataContainer.ActivePlayer.PlayerSkills.SkillsNeverUsedBefore.Contains(actionId.SkillId))
            {
                actionHolder.SetBounceNewObjectInstance((GameObject) Instantiate(NewSkillIndicatorPrefab));
            }
        }
    }

    public override void InitializeEmptyActionHolders(IEnumerable<EmptyActionItemHolder> emptyActionItemHolders)
    {
        foreach (EmptyActionItemHolder actionHolder in emptyActionItemHolders)
        {
            GameObject emptyItemObject = (GameObject) Instantiate(ActionItemPrefab);
            emptyItemObject.transform.parent = SkillChooser.transform.parent;
            ActionItemUnity actionItem = emptyItemObject.GetComponent<ActionItemUnity>();
            emptyItemObject.transform.position = GetSkillBarPosition(actionHolder.Index);
            actionHolder.SetActionItem(actionItem);

            if (actionHolder.Locked)
            {
                actionItem.SetIcons(TextureIcons.LockedSkillTexture, TextureIcons.LockedSkillTexture);
            }
            else
            {
                actionItem.SetIcons(TextureIcons.EmptyTexture, TextureIcons.EmptyTexture);
            }
        }
    }

    public override void OnChooseAction(int actionId)
    {

    }

    public override void PromptConfirmTurn()
    {

    }

    /// <summary>
    /// Slots stack downward from SkillChooser in steps of 0.0995 on y, starting 0.705 above it,
    /// shifted 0.008 on x and placed at z 1. For example, index 0 gives y + 0.705 and index 2 gives
    /// y + 0.506.
    /// </summary>
    private Vector3 GetSkillBarPosition(int index)
    {
        Vector3 position = SkillChooser.transform.position;
        position.x += 0.008f;
        position.y += 0.705f - (0.0995f*index);
        position.z = 1f;
        return position;
    }

    private void PrepareRegularActionItem(ActionItemHolder actionItemHolder, Texture2D texture, Texture2D inactiveTexture)
    {
        GameObject actionItemObject = (GameObject) Instantiate(ActionItemPrefab);
        actionItemObject.transform.parent = ActionChooser.transform.parent;
        ActionItemUnity actionItem = actionItemObject.GetComponent<ActionItemUnity>();
        actionItemHolder.SetActionItem(actionItem);
        actionItem.SetIcons(texture, inactiveTexture);
        actionItem.SetActive(true);
        actionItem.SetShortcut(actionItemHolder.Shortcut);

        Vector3 position = ActionChooser.transform.position;
        // The x offset is -0.085 × (actionId + 1), and the ids are negative, so each lower id
        // moves one slot along +x: ATTACK (-1) gets 0, MOVE (-2) 0.085 and CHARGE (-3) 0.17. Ids
        // below CHARGE get an extra 0.013, so CONFIRM (-4) lands at 0.268 and RESET (-5) at 0.353.
        position.x += 0.085f * (actionItemHolder.actionId + 1) * -1;
        if (actionItemHolder.actionId < ActionIds.CHARGE_ACTION_ID)
        {
            position.x += 0.013f;
        }
        position.y -= 0.010f;
        position.z = 1f;
        actionItemObject.transform.position = position;

        // Regular items are created hidden, with their shortcut labels off as well, until the
        // holder's Show(true) is called.
        actionItemHolder.Show(false);
    }

    private bool IsRegularActionItem(int actionId)
    {
        return actionId == ActionIds.ATTACK_ACTION_ID || actionId == ActionIds.MOVE_ACTION_ID ||
               actionId == ActionIds.CHARGE_ACTION_ID || actionId == ActionIds.CONFIRM_ACTION_ID
               || actionId == ActionIds.RESET_ACTION_ID;
    }
}
