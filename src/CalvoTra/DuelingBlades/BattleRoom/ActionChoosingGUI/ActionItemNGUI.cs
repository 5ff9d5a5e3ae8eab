/*
 * Adapts an NGUI button object to the ActionItem interface. Initialize hooks the click listener
 * and caches the UIButton, the UIButtonScale and a UISlicedSprite found on the object or its
 * children, so it must run before any setter. Clicks on the main object and on every registered
 * clone go through OnClick_Action, which raises OnActionChosed unless the item is selected or
 * inactive. Each setter rewrites the button, scale and sprite colour, so these show whichever
 * setter ran last.
 */
using System;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI {
    public class ActionItemNGUI : ActionItem {
        private static readonly Color InactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.2f);
        private static readonly Color SelectedColor = new Color(0.17f, 1f, 1f, 1f);
        private static readonly Color ActiveColor = new Color(1f, 1f, 1f, 1f);
        private readonly GameObject actionItemObject;
        private UIButton uiButton;
        private UIButtonScale uiButtonScale;
        private UISlicedSprite uiSlicedSprite;
        private bool selected;
        private bool inactive;
        private GameObject[] clonedItems;

        public ActionItemNGUI(GameObject actionItemObject) {
            this.actionItemObject = actionItemObject;
        }

        public event ActionItemUnity.ActionChosedEvent OnActionChosed;

        internal void Initialize() {
            UIEventListener.Get(actionItemObject).onClick += OnClick_Action;
            uiButton = actionItemObject.GetComponent<UIButton>();
            uiButtonScale = actionItemObject.GetComponent<UIButtonScale>();
            uiSlicedSprite = actionItemObject.GetComponentInChildren<UISlicedSprite>();
        }

        /// <summary>
        /// Cleanup unhooks only the clones stored by the most recent call.
        /// </summary>
        public void RegisterClonedItems(params GameObject[] clonedItems) {
            this.clonedItems = clonedItems;
            foreach (GameObject gameObject in clonedItems) {
                UIEventListener.Get(gameObject).onClick += OnClick_Action;
            }
        }

        /// <summary>
        /// Unhooking can throw if the NGUI objects are already gone. The exception is caught and
        /// logged as a warning so the caller's cleanup goes on.
        /// </summary>
        public void Cleanup() {
            try {
                UIEventListener.Get(actionItemObject).onClick -= OnClick_Action;
                if (clonedItems != null) {
                    foreach (GameObject gameObject in clonedItems) {
                        UIEventListener.Get(gameObject).onClick -= OnClick_Action;
                    }
                }
            }
            catch (Exception) {
                Debug.LogWarning("Tried unhook up NGUI events for ActionItemNGUI (probably due to turning off game");
            }
        }

        public void SetTransparent(bool transparent) {
            uiButton.enabled = !transparent;
            uiButtonScale.enabled = !transparent;
            inactive = transparent;
            uiSlicedSprite.color = transparent ? InactiveColor : ActiveColor;
        }

        /// <summary>
        /// The inactive flag is left as it is, so clicks stay blocked while it is set even after
        /// the colour returns to ActiveColor.
        /// </summary>
        public void SetSelected(bool selected) {
            uiButton.enabled = !selected;
            uiButtonScale.enabled = !selected;
            this.selected = selected;
            uiSlicedSprite.color = selected ? SelectedColor : ActiveColor;
        }

        /// <summary>
        /// Shares the inactive flag with SetTransparent, so SetActive(true) also clears a
        /// transparency set earlier.
        /// </summary>
        public void SetActive(bool actionActive) {
            uiButton.enabled = actionActive;
            uiButtonScale.enabled = actionActive;
            inactive = !actionActive;
            uiSlicedSprite.color = actionActive ? ActiveColor : InactiveColor;
        }

        public void Show(bool show) {
            actionItemObject.active = show;
        }

        public Vector3 GetPosition() {
            return actionItemObject.transform.position;
        }

        private void OnClick_Action(GameObject gameObject) {
            Debug.Log("Check state: " + selected + " inactive? : " + inactive);
            if (OnActionChosed != null && !selected && !inactive) {
                OnActionChosed();
            }
        }
    }
}
