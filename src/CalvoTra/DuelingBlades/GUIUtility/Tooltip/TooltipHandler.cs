/*
 * Turns a serialized tooltip string into a drawn tooltip. Init loads the tooltip skin and
 * registers one renderer per TooltipType; DrawTooltip parses the type prefix and hands the split
 * fields to the matching renderer at the mouse position. Init must run, and popupWindowGui must be
 * assigned, before DrawTooltip is called.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip.Renderer;
using CalvoTra.DuelingBlades.Popup_Window;
using UnityEngine;

namespace CalvoTra.DuelingBlades.GUIUtility.Tooltip
{
    public class TooltipHandler
    {
        private readonly string GUI_SKIN_PATH = "GUI/Skin/TooltipGUISkin";

        public Dictionary<TooltipType, TooltipRenderer> TooltipEntities = new Dictionary<TooltipType, TooltipRenderer>();

        public PopupWindow popupWindowGui;

        public TooltipHandler() {}

        public void DrawTooltip(string tooltip)
        {
            // Nothing is drawn for an empty string, for a string with no separator, or while
            // popupWindowGui.IsDisplayingPopup() is true.
            if (tooltip != string.Empty && !popupWindowGui.IsDisplayingPopup() && tooltip.Contains("|"))
            {
                string[] splitString = tooltip.Split('|');
                TooltipType tooltipType = (TooltipType) Enum.Parse(typeof (TooltipType), splitString[0]);
                
                // Input.mousePosition has its origin at the bottom-left while GUI uses the
                // top-left, so y is flipped against Screen.height.
                TooltipEntities[tooltipType].Draw(Input.mousePosition.x, Screen.height - Input.mousePosition.y, splitString);
            }
        }

        public void Init()
        {
            var guiSkin = (GUISkin)Resources.Load(GUI_SKIN_PATH, typeof(GUISkin));
            TooltipEntities[TooltipType.SKILL_INFO] = new SkillInfoTooltipRenderer(guiSkin);
            TooltipEntities[TooltipType.ITEM_INFO] = new ItemInfoTooltipRenderer(guiSkin);
            TooltipEntities[TooltipType.EXP_INFO] = new ExpInfoTooltipRenderer(guiSkin);
            TooltipEntities[TooltipType.GENERIC_INFO] = new GenericInfoTooltipRenderer(guiSkin);
            TooltipEntities[TooltipType.AP_INFO] = new ApInfoTooltipRenderer(guiSkin);
        }
    }
}
