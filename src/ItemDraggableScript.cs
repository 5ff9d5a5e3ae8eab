/*
 * Extends NGUI's UIDragCamera so a list can be scrolled by dragging, while still telling a tap
 * apart from a drag. OnPress clears the drag flag and forwards the press to the camera. OnDrag
 * moves the camera only when a move passes a screen-relative threshold and no tutorial is running.
 * OnSelect calls the onSelect callback only when no drag happened, and DisableSliding and
 * EnableSliding switch both axes off or on.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class ItemDraggableScript : UIDragCamera
{
    /// <summary>
    /// Minimum movement per drag event as a fraction of screen size; on a 1000-pixel-wide screen a
    /// 2-pixel move (0.002) is ignored and a 4-pixel move (0.004) drags.
    /// </summary>
    public float minDeltaToDragScreen = 0.003f;

    private bool dragging;

    public bool dragHorizontal = true;

    public bool dragVertical = true;

    public UIEventListener.BoolDelegate onSelect;

    NGUITutorialManager nguiTutorialManager;

    void Start()
    {
        // If no tutorial manager is found, the field stays null and OnDrag treats this as no
        // tutorial running.
        GameObject tutorialManagerObj = GameObject.Find("PersistedObjects/TutorialManager");
        if (tutorialManagerObj != null)
        {
            nguiTutorialManager = tutorialManagerObj.GetComponent<NGUITutorialManager>();
        }
    }

    /// <summary>
    /// Handling mouse-down events.
    /// </summary>

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            dragging = false;
        }

        if (enabled && gameObject.active && draggableCamera != null)
        {
            draggableCamera.Press(isPressed);
        }

        // Releasing on the selected object counts as a select, so the drag flag then decides
        // whether the tap reaches onSelect.
        if (!isPressed && UICamera.selectedObject == gameObject)
        {
            OnSelect(true);
        }
    }

    public void DisableSliding()
    {
        dragHorizontal = false;
        dragVertical = false;
    }

    public void EnableSliding()
    {
        dragHorizontal = true;
        dragVertical = true;
    }

    /// <summary>
    /// Handling drag events as they're being received.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        // Disabled axes are zeroed before the threshold test, so movement along them can neither
        // start a drag nor move the camera.
        delta = new Vector2(dragHorizontal ? delta.x : 0, dragVertical ? delta.y : 0);
        if (nguiTutorialManager == null || !nguiTutorialManager.IsTutorialActive())
        {
            if (Mathf.Abs(delta.x / Screen.width) >= minDeltaToDragScreen
                || Mathf.Abs(delta.y / Screen.height) >= minDeltaToDragScreen)
            {
                dragging = true;
                if (enabled && gameObject.active && draggableCamera != null)
                {
                    draggableCamera.Drag(delta);
                }
            }
        }
    }

    /// <summary>
    /// Handling scroll wheel events.
    /// </summary>

    void OnScroll(float delta)
    {
        if (enabled && gameObject.active && draggableCamera != null)
        {
            draggableCamera.Scroll(delta);
        }
    }

    /// <summary>
    /// Handling mouse click events.
    /// </summary>

    void OnSelect(bool selected)
    {
        // After a drag, the callback is skipped once and the flag is cleared, so the next tap is
        // reported normally.
        if (!dragging)
        {
            if (onSelect != null) onSelect(gameObject, selected);
        }
        else
        {
            dragging = false;
        }
        
    }
}
