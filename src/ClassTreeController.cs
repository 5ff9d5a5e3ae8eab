/*
 * Unity view of the class tree, turning touches into camera slides and node taps. Init adds box
 * colliders to children named with the sphere or stat prefix, so Physics.Raycast can hit them. A
 * tap's collider name is parsed into a class and level and checked through ClassTreeManager; a
 * class without an entry first needs confirmation in a popup. The manager calls back into
 * UpgradeClassTree to repaint textures, ExitClassTree after saving, and OnFailedSaveClassTree on
 * error. Showing the GUI turns fog off and reloads the saved state.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Tutorial.MainMenu;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

public class ClassTreeController : GUIController
{
    /// <summary>
    /// Momentum below this absolute value counts as stopped, and the camera is left where it is.
    /// </summary>
    private const float MIN_MOVEMENT_FOR_ROTATION = 0.01f;
    private const string ERROR_SAVING_CLASS_TREE = "Server Error: Problem saving upgrades.  Please try again.";
    /// <summary>
    /// SmoothTime and maximum speed given to Mathf.SmoothDamp when it slows the slide momentum
    /// toward 0.
    /// </summary>
    private const float SMOOTH_SPEED = 0.67f;
    private const float MAX_DAMP_SPEED = 10.0f;

    /// <summary>
    /// Children are recognised by these name prefixes when colliders are added, when clicks are
    /// parsed and when textures are swapped.
    /// </summary>
    public static readonly string CLASS_STAT_PREFIX = "ClassAttribute_";
    public static readonly string CLASS_SPHERE_PREFIX = "ClassSphere_";

    /// <summary>
    /// Horizontal camera bounds; slides and edge scrolling clamp x into minX..maxX.
    /// </summary>
    public float maxX;
    public float maxZoomIn;
    public float maxZoomOut;
    public float minX;
    /// <summary>
    /// Change in camera x per frame. Touch drags add to it, and UpdateCameraPosition slows it down.
    /// </summary>
    public float currentMomentum;
    public bool zoomEnabled;
    public GameObject classBuddleEffectsTemplate;
    public Vector3 offsetClassBubbleSpawn;
    public Camera ClassTreeCamera;

    /// <summary>
    /// Branches set back to inactive on every repaint; a class not listed here is never dimmed by
    /// UpgradeClassTree.
    /// </summary>
    private readonly PlayerClass[] ActiveClasses = new[] {PlayerClass.NOVICE, PlayerClass.WARRIOR, PlayerClass.THIEF, PlayerClass.ROGUE, PlayerClass.SAMURAI, PlayerClass.KNIGHT, PlayerClass.NINJA};
    /// <summary>
    /// Box sizes for class sphere and stat children, applied in createChildColliders.
    /// </summary>
    public Vector2 ClassBoxColliderSize = new Vector2(10f, 8.75f);
    public Vector2 StatBoxColliderSize = new Vector2(3.25f, 3.25f);
    /// <summary>
    /// Taken from the injector when the component is created, before Init runs.
    /// </summary>
    private ClassTreeManager classTree = DuelingBladesInjector.ClassTreeManager;
    private ClassTreeData classTreeData = DuelingBladesInjector.ClassTreeData;
    private ClassTreeCallbacks classTreeCallbacks = DuelingBladesInjector.ClassTreeCallbacks;
    private PopupService popupService = DuelingBladesInjector.PopupService;
    private CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;

    private bool isLoading = true;

    private GameObject newEffects;

    public int TouchCameraSlideMomentum = 50;
    public float moveSpeed = 1.0f;
    public float moveSpeedBonus = 1.5f;
    public float moveTreeEdgeDistance = 0.2f;
    public float moveTreeFasterEdgeDistance = 0.2f;
    public float zoomSpeed = 3.0f;
    public bool ScrollingEnabled = true;
    private bool clickBubbleEnabled = true;

    /// <summary>
    /// Velocity state for SmoothDamp; it has to persist between frames for the slowdown to be
    /// smooth.
    /// </summary>
    private float currentVelocity = 0.0f;

    /// <summary>
    /// Colliders are added first. InitClassTreeManager then calls RevertChanges, which at once
    /// calls UpgradeClassTree back on this controller; both only happen when the callbacks object
    /// was found.
    /// </summary>
    public override void Init()
    {
        createChildColliders();
        if (classTreeCallbacks != null)
        {
            classTree.InitClassTreeManager(this);
            classTreeCallbacks.OnClassTreeReset += OnResetClassTree;
        }
    }

    /// <summary>
    /// Unsubscribes so the callbacks object does not keep calling a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        if (classTreeCallbacks != null) {
            classTreeCallbacks.OnClassTreeReset -= OnResetClassTree;
        }
    }

    /// <summary>
    /// Reached from the reset callback and from ClassTreeManager.ResetClassTree; it only shows a
    /// notice.
    /// </summary>
    public void OnResetClassTree()
    {
        popupService.DisplayInformation("This feature is coming soon!");
    }

    public override bool EnabledGUI
    {
        set
        {
            OnEnableGUI(value);
            // Scene fog is off while the tree is shown and back on when it is hidden.
            RenderSettings.fog = !value;
            base.EnabledGUI = value;
        }
    }

    private void OnEnableGUI(bool enabled)
    {
        // The root collider and all children follow the GUI state, so hidden nodes cannot be
        // clicked.
        collider.enabled = enabled;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActiveRecursively(enabled);
        }
        // Each visit starts from the player's points and upgrades as they are now.
        if (enabled)
        {
            classTree.RevertChanges();
        }
    }

    /// <summary>
    /// Names are matched with Contains and the sphere prefix is tested first, so a name containing
    /// both prefixes gets the class box size.
    /// </summary>
    private void createChildColliders()
    {
        foreach (Transform child in transform)
        {
            if (child.name.Contains(CLASS_SPHERE_PREFIX))
            {
                BoxCollider collider = child.gameObject.AddComponent<BoxCollider>();
                collider.size = ClassBoxColliderSize;
            }
            else if (child.name.Contains(CLASS_STAT_PREFIX))
            {
                BoxCollider collider = child.gameObject.AddComponent<BoxCollider>();
                collider.size = StatBoxColliderSize;
            }
        }
    }

    private void Update()
    {
        // Input is ignored while the GUI is disabled. Momentum is updated before the camera moves,
        // so a drag is applied in the same frame.
        if (guiEnabled)
        {
            HandleTouchEvents();
        }
    }

    private void HandleTouchEvents() {
        UpdateCurrentMomentum();
        
        UpdateCameraPosition();

        CheckNodeClicked();
        
    }

    private void CheckNodeClicked() {
        if (clickBubbleEnabled) {
            // Both the start and the end of a touch are tried; the loop stops at the first touch
            // whose ray hits a node that parses.
            foreach (Touch touch in Input.touches) {
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Ended) {
                    if (checkNodeClicked(ClassTreeCamera.ScreenPointToRay(touch.position))) {
                        return;
                    }
                }
            }
        }
    }

    private void UpdateCameraPosition() {
        float absMomentum = Mathf.Abs(currentMomentum);
        if (absMomentum > MIN_MOVEMENT_FOR_ROTATION) {
            // Each frame the momentum is pulled toward 0 over roughly SMOOTH_SPEED seconds, at no
            // more than MAX_DAMP_SPEED, and what remains is added to the camera x.
            currentMomentum = Mathf.SmoothDamp(currentMomentum, 0, ref currentVelocity, SMOOTH_SPEED, MAX_DAMP_SPEED);

            ClassTreeCamera.transform.position = new Vector3(
                    Mathf.Clamp(ClassTreeCamera.transform.position.x + currentMomentum, minX, maxX),
                    ClassTreeCamera.transform.position.y, ClassTreeCamera.transform.position.z);
        }
    }

    private void UpdateCurrentMomentum() {
        // Drags count only once NOVICE has reached level 1 in the saved upgrades.
        if (CanSlideClassTree()) {
            foreach (Touch touch in Input.touches) {
                if (touch.phase == TouchPhase.Moved) {
                    // Example: a 20-pixel drag with TouchCameraSlideMomentum 50 adds 20*50*0.001 =
                    // 1.0 to the momentum.
                    currentMomentum += touch.deltaPosition.x*TouchCameraSlideMomentum * 0.001f;
                    continue;
                } else if (touch.phase == TouchPhase.Began) {
                    // A new touch stops any slide still in progress.
                    currentMomentum = 0;
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the pointer ray hits this object's own collider. A click wins over edge
    /// scrolling, and zoom is checked either way.
    /// </summary>
    private void HandleMouseEvents() {
        Ray ray = ClassTreeCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (collider.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (clickBubbleEnabled && Input.GetMouseButtonDown(0))
            {
                checkNodeClicked(ClassTreeCamera.ScreenPointToRay(Input.mousePosition));
            }
            else if (ScrollingEnabled && CanSlideClassTree())
            {
                // With moveTreeEdgeDistance 0.2, the leftmost 20% of the screen moves the camera
                // toward maxX and the rightmost 20% toward minX. An x of exactly 0 or Screen.width
                // does neither.
                if (Input.mousePosition.x < Screen.width*moveTreeEdgeDistance && Input.mousePosition.x > 0)
                {
                    moveCameraRight();
                } else if (Input.mousePosition.x > Screen.width*(1-moveTreeEdgeDistance)) {
                    if (Input.mousePosition.x < Screen.width) {
                        moveCameraLeft();
                    }
                }
            }
            if (zoomEnabled) {
                updateCameraZoom();
            }
        }
    }

    /// <summary>
    /// Reads the player's saved upgrades, not the draft, so an unsaved NOVICE level does not allow
    /// sliding.
    /// </summary>
    private bool CanSlideClassTree() {
        var noviceUpgrade = charactersDataContainer.ActivePlayer.PlayerCommonData.PlayerStats.GetActiveUpgrades().FirstOrDefault(upgrade => upgrade.PlayerClass == PlayerClass.NOVICE);
        return (noviceUpgrade != null && noviceUpgrade.ProgressionLevel >= 1);
    }

    private void updateCameraZoom()
    {
        // Scrolling down raises the camera up to maxZoomOut and scrolling up lowers it down to
        // maxZoomIn, by zoomSpeed per call.
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            Vector3 position = ClassTreeCamera.transform.position;
            position.y = Mathf.Min(position.y + zoomSpeed, maxZoomOut);
            ClassTreeCamera.transform.position = position;
            return;
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Vector3 cameraPosition = ClassTreeCamera.transform.position;
            cameraPosition.y = Mathf.Max(cameraPosition.y - zoomSpeed, maxZoomIn);
            ClassTreeCamera.transform.position = cameraPosition;
        }
    }

    private void moveCameraLeft()
    {
        Vector3 position = ClassTreeCamera.transform.position;
        if (position.x > minX)
        {
            // The faster band is the product of the two fractions: with both at 0.2 it is the
            // outer 4% of the screen width. Multiplying by Time.deltaTime makes the speed per
            // second.
            float speed = Input.mousePosition.x > Screen.width * (1 - moveTreeEdgeDistance*moveTreeFasterEdgeDistance) ?
                    moveSpeed * moveSpeedBonus : moveSpeed;
            speed *= Time.deltaTime;
            float x = Mathf.Max(position.x - speed, minX);
            position.x = x;
            ClassTreeCamera.transform.position = position;
        }
    }

    private void moveCameraRight()
    {
        Vector3 position = ClassTreeCamera.transform.position;
        if (position.x < maxX)
        {
            float speed = Input.mousePosition.x < Screen.width*(moveTreeEdgeDistance*moveTreeFasterEdgeDistance) ?
                    moveSpeed * moveSpeedBonus : moveSpeed;
            speed *= Time.deltaTime;
            float x = Mathf.Min(position.x + speed, maxX);
            position.x = x;
            ClassTreeCamera.transform.position = position;
        }
    }

    /// <summary>
    /// Collider names are split on '_': 'ClassSphere_X' gives class X at level 0 and
    /// 'ClassAttribute_X_2' gives level 2. Non-NOVICE levels are raised by one, so a sphere is
    /// level 1 and stat n is level n+1. This matches UpgradeClassTree, which lights stats up to
    /// level-1.
    /// </summary>
    private bool checkNodeClicked(Ray ray)
    {
        bool wasNodeClicked = false;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            string[] node = hit.collider.name.Split('_');
            try
            {
                string playerClassName = node[1];
                var playerClass = (PlayerClass)System.Enum.Parse(typeof(PlayerClass), playerClassName, true);
                int upgradeLevel = 0;
                if (node.Length == 3)
                {
                    upgradeLevel = int.Parse(node[2]);
                }
                if (playerClass != PlayerClass.NOVICE) upgradeLevel++;
                handleParsedObjectClick(playerClass, upgradeLevel, hit.transform.position + offsetClassBubbleSpawn);
                wasNodeClicked = true;
            }
            catch (System.Exception)
            {
                Debug.Log("Clicked unhandled ClassTree Object.");
            }
        }
        return wasNodeClicked;
    }

    /// <summary>
    /// Already active levels are ignored and unaffordable ones are only logged. A class that
    /// already has an entry upgrades at once; a new class first asks for confirmation through the
    /// scene's ClassTreeGUI.
    /// </summary>
    private void handleParsedObjectClick(PlayerClass playerClass, int upgradeLevel, Vector3 positionClickedObject)
    {
        if (classTree.IsActiveUpgrade(playerClass, upgradeLevel))
        {
            return;
        }
        Debug.Log("Is Not Active Upgrade works!");
        if (classTree.CanUpgradeClassTree(playerClass, upgradeLevel))
        {
            Debug.Log("Playerclass: " + playerClass);
            if (classTree.HasUnlockedClass(playerClass))
            {
                CheckTutorialEvent(playerClass, upgradeLevel);
                FinalizeUpgradeClassTree(playerClass, upgradeLevel, positionClickedObject);
                return;
            }
            GameObject.Find("ClassTreeGUI").GetComponent<ClassTreeGUI>().ShowPlayerClassPopup(playerClass,
                    new ConfirmationClassUnlockHandler(playerClass, upgradeLevel, positionClickedObject, this).OnConfirmedUnlockClass);
            // Further clicks stay blocked until the popup answers, so only one unlock confirmation
            // is open at a time.
            clickBubbleEnabled = false;
            return;
        }
        Debug.Log("NOTE ENOUGH CLASS POINTS");
    }

    private void CheckTutorialEvent(PlayerClass playerClass, int upgradeLevel)
    {
        Debug.Log("Checking tutorial button hit: " + playerClass + " level " + upgradeLevel);
        // Only NOVICE level 1 signals the tutorial. NOVICE always has an entry after
        // RevertChanges, so its clicks reach this call.
        if (playerClass == PlayerClass.NOVICE && upgradeLevel == 1)
        {
            PlayMakerFSM.BroadcastEvent("TUTORIAL_BUTTON_HIT");
        }
    }

    private class ConfirmationClassUnlockHandler
    {
        private readonly PlayerClass playerClass;
        private readonly int upgradeLevel;
        private readonly Vector3 positionClickedObject;
        private readonly ClassTreeController classTreeController;

        public ConfirmationClassUnlockHandler(PlayerClass playerClass, int upgradeLevel, Vector3 positionClickedObject, ClassTreeController classTreeController)
        {
            this.playerClass = playerClass;
            this.upgradeLevel = upgradeLevel;
            this.positionClickedObject = positionClickedObject;
            this.classTreeController = classTreeController;
        }

        public void OnConfirmedUnlockClass(bool unlock)
        {
            if (unlock)
            {
                classTreeController.FinalizeUpgradeClassTree(playerClass, upgradeLevel, positionClickedObject);
            }
            // Clicks are allowed again whether the unlock was confirmed or declined.
            classTreeController.clickBubbleEnabled = true;
        }
    }
    
    /// <summary>
    /// The manager takes the points and repaints. A bubble effect is then placed at the node plus
    /// offsetClassBubbleSpawn, and ExitClassTree destroys the stored instance.
    /// </summary>
    private void FinalizeUpgradeClassTree(PlayerClass playerClass, int upgradeLevel, Vector3 positionClickedObject)
    {
        classTree.UpgradeClassTree(playerClass, upgradeLevel);
        newEffects = (GameObject)Instantiate(classBuddleEffectsTemplate);
        newEffects.transform.position = positionClickedObject;
    }

    /// <summary>
    /// Repaints from scratch: each branch in ActiveClasses is dimmed, then each upgrade lights its
    /// sphere and stats. NOVICE lights stats 1..level and other classes 1..level-1. So a class at
    /// level 3 lights stats 1 and 2, and NOVICE at level 0 lights only its sphere.
    /// </summary>
    internal void UpgradeClassTree(IEnumerable<ClassProgressionInfo> upgrades)
    {
        foreach (PlayerClass playerClass in ActiveClasses)
        {
            deactivateBranch(classTreeData.GetClassBranchTemplate(playerClass));
        }
        foreach (var upgrade in upgrades)
        {
            updateClassSphereTexture(upgrade.PlayerClass, true);
            var upgradeLimit = (int)(upgrade.PlayerClass == PlayerClass.NOVICE ? upgrade.ProgressionLevel : upgrade.ProgressionLevel - 1.0);
            for (var i = 1; i <= upgradeLimit; i++)
            {
                updateClassStatTexture(upgrade.PlayerClass, i, true);
            }
        }
    }

    private void deactivateBranch(ClassBranchTemplate classBranchTemplate)
    {
        updateClassSphereTexture(classBranchTemplate.PlayerClass, false);
        // Stat ids come from the keys of the branch template's PlayerStats, and each needs a
        // matching child object.
        foreach (int id in classBranchTemplate.PlayerStats.Keys)
        {
            updateClassStatTexture(classBranchTemplate.PlayerClass, id, false);
        }
    }

    private void updateClassSphereTexture(PlayerClass playerClass, bool active)
    {
        // Names are the prefix plus FormatFirstUpperCaseOnly of the enum name; stat names add '_'
        // and the id.
        string prefix = CLASS_SPHERE_PREFIX + StringUtil.FormatFirstUpperCaseOnly(playerClass.ToString());
        GameObject node = getChildClassTreeObject(prefix);
        var texture = classTreeData.GetClassSphereTexture(playerClass, active);
        node.renderer.material.mainTexture = texture;
    }

    private void updateClassStatTexture(PlayerClass playerClass, int id, bool active)
    {
        string prefix = CLASS_STAT_PREFIX + StringUtil.FormatFirstUpperCaseOnly(playerClass.ToString()) + "_" + id;
        GameObject node = getChildClassTreeObject(prefix);
        var texture = classTreeData.GetClassStatTexture(playerClass, id, active);
        node.renderer.material.mainTexture = texture;
    }

    private GameObject getChildClassTreeObject(string name)
    {
        // Only direct children are searched; a name that is not found makes the .gameObject access
        // throw.
        GameObject child = transform.FindChild(name).gameObject;
        return child;
    }

    /// <summary>
    /// The manager calls this after a successful save, or when there was nothing to save. It
    /// removes the stored effect and notifies the tutorial before switching the GUI.
    /// </summary>
    public void ExitClassTree()
    {
        if (newEffects != null)
        {
            Destroy(newEffects);
        }
        MainMenuTutorial.NotifyClickAction(MenuClickAction.EXIT_CLASS_TREE);
        guiManager.EnableGUI<MainMenuGUIConnector>(false);
    }

    /// <summary>
    /// The displayed edits stay in place, so the player can press save again.
    /// </summary>
    public void OnFailedSaveClassTree()
    {
        popupService.DisplayError(ERROR_SAVING_CLASS_TREE);
    }
}
