/*
 * Serializable tutorial action settings with three flags, named for saving, undo and scrolling in
 * the class tree menu.
 */
using System;
using CalvoTra.DuelingBlades.Tutorial.Click;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions {
    [Serializable]
    public class UpdateClassTreeMenuLockTemplate : ActionTemplate {
        public bool SavedEnabled;
        public bool UndoEnabled;
        public bool ScrollingEnabled;
    }
}
