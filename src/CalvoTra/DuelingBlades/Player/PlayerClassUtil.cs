using System;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
    /// <summary>
    /// Helpers for the class tree and for turning class enum names into display text and back.
    /// </summary>
    public class PlayerClassUtil
    {
        public PlayerClassUtil()
        {
        }

        /// <summary>
        /// Each class maps to its direct parent; NOVICE is its own parent, and unknown classes log
        /// an error and fall back to NOVICE.
        /// </summary>
        public static PlayerClass GetPlayerClassParent(PlayerClass playerClass)
        {
            switch (playerClass)
            {
            case PlayerClass.NOVICE:
                return PlayerClass.NOVICE;
            case PlayerClass.WARRIOR:
                return PlayerClass.NOVICE;
            case PlayerClass.THIEF:
                return PlayerClass.NOVICE;
            case PlayerClass.ARCHER:
                return PlayerClass.NOVICE;
            case PlayerClass.KNIGHT:
                return PlayerClass.WARRIOR;
            case PlayerClass.HOLY_KNIGHT:
                return PlayerClass.KNIGHT;
            case PlayerClass.SAMURAI:
                return PlayerClass.WARRIOR;
            case PlayerClass.KENGO:
                return PlayerClass.SAMURAI;
            case PlayerClass.ROGUE:
                return PlayerClass.THIEF;
            case PlayerClass.ASSASSIN:
                return PlayerClass.ROGUE;
            case PlayerClass.NINJA:
                return PlayerClass.THIEF;
            case PlayerClass.SHADOW:
                return PlayerClass.NINJA;
            case PlayerClass.HUNTER:
                return PlayerClass.ARCHER;
            case PlayerClass.BEAST_MASTER:
                return PlayerClass.HUNTER;
            case PlayerClass.MUSKETEER:
                return PlayerClass.ARCHER;
            case PlayerClass.SHARP_SHOOTER:
                return PlayerClass.MUSKETEER;
            default:
                Debug.LogError("Unhandled GetPlayerClassParent for class: " + playerClass);
                return PlayerClass.NOVICE;
            }
        }

        /// <summary>
        /// Enum name split on underscores, each word formatted by FormatFirstUpperCaseOnly and
        /// joined by spaces.
        /// </summary>
        public static string GetDisplayedName(PlayerClass playerClass)
        {
            string[] split = playerClass.ToString().Split('_');

            string text = StringUtil.FormatFirstUpperCaseOnly(split[0]);
            for (int i  = 1; i < split.Length; i++)
            {
                text += " " + StringUtil.FormatFirstUpperCaseOnly(split[i]);
            }
            return text;
        }

        /// <summary>
        /// Inverse of GetDisplayedName: spaces become underscores and parsing ignores case. An
        /// unknown name makes Enum.Parse throw.
        /// </summary>
        public static PlayerClass GetClassFromDisplayedName(string playerClassDisplayedName)
        {
            string stringEnum = playerClassDisplayedName.Replace(' ', '_');
            return (PlayerClass) Enum.Parse(typeof(PlayerClass), stringEnum, true);
        }

        /// <summary>
        /// True when classToCheck equals classTree or has it as an ancestor, walking parent links
        /// upward.
        /// </summary>
        public static bool IsClassInTree(PlayerClass classTree, PlayerClass classToCheck)
        {
            PlayerClass parentClass = GetPlayerClassParent(classToCheck);

            if (classToCheck == classTree)
            {
                return true;
            }

            if (parentClass == classTree)
            {
                return true;
            }

            // NOVICE is the root and its own parent, so the walk ends once the parent is NOVICE.
            if (parentClass == PlayerClass.NOVICE)
            {
                return false;
            }
            else
            {
                return IsClassInTree(classTree, parentClass);
            }
        }
    }
}
