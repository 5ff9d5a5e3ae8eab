/*
 * A clickable GUITexture button for one action. It holds active and inactive icons, fades its tint
 * toward a target colour each frame and shows a tooltip while hovered. It raises OnActionChosed on
 * mouse release or when its shortcut key is released. The selected, hidden and actionActive flags
 * gate both the hover highlight and the event, so an inactive, selected or hidden button does not
 * fire. Colour changes go through ChangeToColor, which only sets the target that Update then
 * approaches.
 */
using CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using UnityEngine;

public class ActionItemUnity : MonoBehaviour, ActionItem {
    public delegate void ActionChosedEvent();

    public Texture2D ActiveTexture;
    public Texture2D InactiveTexture;
    public Texture2D EmptyTexture;

    public GameObject ShortcutBackground;
    public GameObject ShortcutText;

    private TooltipHandler tooltipHandler;
    private string tooltip;

    private bool isHover;
    private bool hidden;
    private bool selected;
    private bool transparent;

    private bool actionActive = true;

    private KeyCode shortcut;

    public Color defaultColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color hightlightColor = new Color(0.7f, 0.7f, 0.5f);
    public Color selectedColor = new Color(0.9f, 0.7f, 0.8f, 1);
    public Color transparentColor = new Color(0.5f, 0.5f, 0.5f, 0.2f);
    public Color hiddenColor = new Color(0.5f, 0.5f, 0.5f, 0);

    private Color targetColor;
    private bool changingColor = false;

    public event ActionChosedEvent OnActionChosed;

    /// <summary>
    /// Transparent and selected exclude each other: setting one clears the other. Turning
    /// transparency off returns the button to defaultColor.
    /// </summary>
    public void SetTransparent(bool transparent) {
        selected = false;
        this.transparent = transparent;
        if (transparent) {
            ChangeToColor(transparentColor);
        }
        else {
            ChangeToColor(defaultColor);
        }
    }

    public void SetTooltipInfo(TooltipHandler tooltipHandler, string tooltip) {
        this.tooltipHandler = tooltipHandler;
        this.tooltip = tooltip;
    }

    public void SetSelected(bool selected) {
        transparent = false;
        this.selected = selected;
        ChangeToColor(selected ? selectedColor : defaultColor);
    }

    /// <summary>
    /// Icons given to SetIcons show only once this runs, since this is where guiTexture.texture is
    /// assigned. The shortcut label is hidden while the action is inactive.
    /// </summary>
    public void SetActive(bool actionActive) {
        guiTexture.texture = actionActive ? ActiveTexture : InactiveTexture;
        ShortcutBackground.active = actionActive;
        ShortcutText.active = actionActive;

        this.actionActive = actionActive;
    }

    private void OnGUI() {
        if (isHover && tooltipHandler != null) {
            tooltipHandler.DrawTooltip(tooltip);
        }
    }

    /// <summary>
    /// The shortcut objects stay off while the action is inactive, even when the button is shown.
    /// </summary>
    public void Show(bool show) {
        hidden = !show;
        gameObject.active = show;
        ShortcutBackground.active = show && actionActive;
        ShortcutText.active = show && actionActive;
    }

    public void Cleanup() {
    }

    public void SetIcons(Texture2D active, Texture2D inactive) {
        guiTexture.color = defaultColor;
        ActiveTexture = active;
        InactiveTexture = inactive;
    }

    internal void SetShortcut(ShortcutEntry shortcut) {
        transform.FindChild("SkillShortcutText").GetComponent<GUIText>().text = shortcut.DisplayText;
        this.shortcut = shortcut.ShortcutKeyCode;
    }

    /// <summary>
    /// isHover is set before the early return, so the tooltip still draws over inactive, selected
    /// or hidden buttons; only the highlight is skipped.
    /// </summary>
    private void OnMouseEnter() {
        isHover = true;

        if (!actionActive || selected || hidden) return;

        ChangeToColor(hightlightColor);
    }

    private void OnMouseExit() {
        isHover = false;

        if (!actionActive || selected || hidden) return;

        ChangeToColor(transparent ? transparentColor : defaultColor);
    }

    /// <summary>
    /// Clears any hover state left from before the object was disabled, which OnGUI would otherwise
    /// keep using to draw the tooltip.
    /// </summary>
    private void OnEnable() {
        isHover = false;
    }

    private void OnMouseUp() {
        if (actionActive && !selected && !hidden && OnActionChosed != null) {
            OnActionChosed();
        }
    }

    /// <summary>
    /// A shortcut of 0 (KeyCode.None, which empty slots use) skips key polling.
    /// </summary>
    private void Update() {
        // check if button clicked
        if (shortcut != 0) {
            CheckShortCutUse();
        }

        // check if color change is needed
        if (!changingColor) return;

        Color currentColor = guiTexture.color;
        Color newColor = CalculateColor(currentColor, targetColor);
        // Stopping needs exact equality, which CalculateColor reaches by clamping each channel to
        // its target.
        if (newColor.Equals(targetColor)) {
            changingColor = false;
        }
        SetColor(newColor);
    }

    private void CheckShortCutUse() {
        if (actionActive && !selected && !hidden && Input.GetKeyUp(shortcut) && OnActionChosed != null) {
            OnActionChosed();
        }
    }

    private Color CalculateColor(Color currentColor, Color targetColor) {
        float deltaTime = Time.deltaTime;
        float r = CalculateColor(currentColor.r, targetColor.r, deltaTime);
        float g = CalculateColor(currentColor.g, targetColor.g, deltaTime);
        float b = CalculateColor(currentColor.b, targetColor.b, deltaTime);
        float a = CalculateColor(currentColor.a, targetColor.a, deltaTime);

        return new Color(r, g, b, a);
    }

    /// <summary>
    /// Moves one channel toward the target by deltaTime, or one unit per second, and clamps it so
    /// it never overshoots. At 60 frames per second that is about 0.0167 per frame, so an alpha
    /// change from 0.5 to 0.2 takes 0.3 seconds.
    /// </summary>
    private float CalculateColor(float current, float target, float timeDelta) {
        float value;
        float deltaC = 1f*timeDelta;
        if (current < target) {
            value = current + deltaC;
            if (value > target) {
                value = target;
            }
        }
        else {
            value = current - deltaC;
            if (value < target) {
                value = target;
            }
        }

        return value;
    }

    private void ChangeToColor(Color color) {
        targetColor = color;
        changingColor = true;
    }

    private void SetColor(Color color) {
        guiTexture.color = color;
        // The shortcut background is tinted with the icon so the two fade together.
        ShortcutBackground.guiTexture.color = color;
    }

    public Vector3 GetPosition() {
        return transform.position;
    }
}
