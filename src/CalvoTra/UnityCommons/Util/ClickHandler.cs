/*
 * Collects clicks on clickable entities and, once a short window has passed, resolves them as a
 * single click or a multi-click. RegisterClickedItem records the first click and counts later ones
 * in a shared ClickInfo. Update waits for the window to expire, then either opens the entity's
 * popup menu or calls its double-click handler, and clears the pending click. OnGUI draws any open
 * popup and closes it on the next left-button release. PopupMenu lays out its items as stacked
 * buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalvoTra.UnityCommons.Util.ClickHandler;

public class ClickHandler : MonoBehaviour {
    private ClickInfo clickInfo;
    private PopupMenu popupMenu;
    private int disablePopupTimer;

    /// <summary>
    /// Seconds measured from the first click; any clicks registered before this has elapsed are
    /// counted together.
    /// </summary>
    private static readonly float DoubleClickTime = 0.2f;
    /// <summary>
    /// While a click is pending, the entity argument is ignored and only the count rises, so a
    /// second click on a different entity counts as a multi-click on the first one.
    /// </summary>
    public void RegisterClickedItem(ClickableEntity clickableEntity) {
        if (clickInfo == null) {
            Debug.Log("New Clicked Entity!");
            var mousePos = (Vector2) Input.mousePosition;
            // Input reports y from the bottom edge, while GUI rects measure from the top; with a
            // screen height of 600, mouse y 100 becomes 500.
            mousePos.y = Screen.height - mousePos.y;
            clickInfo = new ClickInfo(clickableEntity, mousePos, Time.timeSinceLevelLoad);
        }
        else {
            clickInfo.ClickCount++;
            Debug.Log("Updating clicked entity click count: " + clickInfo.ClickCount);
        }
    }

    void OnGUI() {
        if (popupMenu != null) {
            popupMenu.DrawMenu();
            // Any left-button release closes the menu, whether or not it lands on an item;
            // HandleClick first fires the item under the pointer.
            if (Input.GetMouseButtonUp(0)) {
                popupMenu.HandleClick(Input.mousePosition);
                popupMenu = null;
            }
        }
    }

    void Update() {
        // With a first click at 3.0 s, the click is resolved by the first Update after 3.2 s.
        if (clickInfo != null && Time.timeSinceLevelLoad - clickInfo.FirstClickTime > DoubleClickTime) {
            if (clickInfo.ClickCount == 1 && clickInfo.ClickableEntity is PopupMenuEntity) {
                Debug.Log("Performing popup click! (single click");
                popupMenu = ((PopupMenuEntity) clickInfo.ClickableEntity).GetPopupMenu();
                // A reference comparison with the shared sentinel, so only that exact instance
                // suppresses the menu.
                if (popupMenu == PopupMenu.NULL_POPUP_MENU) {
                    popupMenu = null;
                }
                else {
                    Vector2 clickPos = clickInfo.ClickableEntity is StaticPopupMenuEntity
                                              ? ((StaticPopupMenuEntity) clickInfo.ClickableEntity).PopupPosition
                                              : clickInfo.InitialClickPos;
                    Debug.Log("Popup pos: " + clickPos);
                    popupMenu.setPopupPos(clickPos);
                }
            }
            else if (clickInfo.ClickCount > 1 && clickInfo.ClickableEntity is DoubleClickableEntity) {
                Debug.Log("Performing multi-click");
                ((DoubleClickableEntity) clickInfo.ClickableEntity).HandleDoubleClick();
            }
            // Cleared in every case, so a click that matches neither branch is dropped.
            clickInfo = null;
        }
    }
}

namespace CalvoTra.UnityCommons.Util {
    namespace ClickHandler {
        public class PopupMenu {
            private readonly List<MenuItem> menuItems;
            private Vector2 screenPos;
            private readonly float WIDTH = 100.0f;
            private readonly float HEIGHT_PER_MENU_ITEM = 25.0f;

            public PopupMenu(params MenuItem[] menuItems) {
                this.menuItems = new List<MenuItem>(menuItems);
            }

            public void setPopupPos(Vector2 screenPos) {
                this.screenPos = screenPos;
            }

            public virtual Vector2 GetScreenPosition() {
                return screenPos;
            }

            internal void DrawMenu() {
                // The box adds a 5-pixel margin on each side; three items give a 110 by 85 box at
                // screenPos.
                GUI.Box(new Rect(screenPos.x, screenPos.y, WIDTH + 10.0f, HEIGHT_PER_MENU_ITEM*menuItems.Count + 10.0f),
                        string.Empty);
                for (int i = 0; i < menuItems.Count; i++) {
                    MenuItem menuItem = menuItems[i];
                    if (GUI.Button(
                        new Rect(screenPos.x + 5.0f, screenPos.y + HEIGHT_PER_MENU_ITEM*i + 5.0f, WIDTH, HEIGHT_PER_MENU_ITEM),
                        menuItem.Name)) {
                        menuItem.OnClicked();
                    }
                }
            }

            public void HandleClick(Vector3 mousePosition) {
                // Applies the same y flip as RegisterClickedItem; Vector3 is a struct, so only the
                // local copy changes.
                mousePosition.y = Screen.height - mousePosition.y;
                for (int i = 0; i < menuItems.Count; i++) {
                    var menuItemRect =
                        new Rect(screenPos.x + 5.0f, screenPos.y + HEIGHT_PER_MENU_ITEM*i + 5.0f, WIDTH, HEIGHT_PER_MENU_ITEM);
                    // Every item whose rect contains the point fires, and the items do not overlap
                    // because each is offset by one item height.
                    if (menuItemRect.Contains(mousePosition)) {
                        menuItems[i].OnClicked();
                    }
                }
            }

            /// <summary>
            /// A shared empty menu that a PopupMenuEntity returns to mean that no popup should be
            /// shown.
            /// </summary>
            public static readonly PopupMenu NULL_POPUP_MENU = new PopupMenu(new MenuItem[0]);
        }

        public abstract class MenuItem {
            public abstract void OnClicked();

            public abstract String Name { get; }
        }

        public class ClickInfo {
            public readonly ClickableEntity ClickableEntity;
            public readonly float FirstClickTime;
            public readonly Vector2 InitialClickPos;
            /// <summary>
            /// Starts at 1 in the constructor and is raised by each later click inside the window.
            /// </summary>
            public float ClickCount;

            public ClickInfo(ClickableEntity clickableEntity, Vector2 initialClickPos, float firstClickTime) {
                ClickableEntity = clickableEntity;
                InitialClickPos = initialClickPos;
                FirstClickTime = firstClickTime;
                ClickCount = 1;
            }
        }
    }
}
