using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using UnityEngine;

/// <summary>
/// Switches the screen's GUI controller. EnableGUI finds the controller of the asked type (or
/// creates it under this object), runs its Init the first time, disables the GUIs that were
/// enabled, enables it, reports the new GUI to GUIStateService and then hands the controller to
/// the callback.
/// </summary>
public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Which GUIType each controller reports; a controller type not listed here reports nothing.
    /// </summary>
    private static readonly Dictionary<Type, GUIType> GUI_TYPES = new Dictionary<Type, GUIType>
    {
        { typeof(InnMenuController), GUIType.Inn },
        { typeof(MainMenuGUIConnector), GUIType.MainMenu },
        { typeof(LobbyController), GUIType.Lobby },
        { typeof(BattleFieldSceneController), GUIType.Battle },
        { typeof(ClassTreeController), GUIType.ClassTree },
        { typeof(DevLoginGUI), GUIType.DevLoginN },
        { typeof(MobileGameStarterGUI), GUIType.StartUpGameMobile },
        { typeof(PlayerCreationGUIConnector), GUIType.CharacterCreation }
    };

    private readonly GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;

    private readonly Dictionary<Type, GUIController> controllers = new Dictionary<Type, GUIController>();
    private readonly List<GUIController> enabledControllers = new List<GUIController>();

    public void EnableGUI<T>() where T : GUIController
    {
        EnableGUI<T>(null, false);
    }

    public void EnableGUI<T>(bool keepEnabledGUIs) where T : GUIController
    {
        EnableGUI<T>(null, keepEnabledGUIs);
    }

    public void EnableGUI<T>(Action<T> onEnabled) where T : GUIController
    {
        EnableGUI<T>(onEnabled, false);
    }

    /// <summary>
    /// With keepEnabledGUIs the GUIs already enabled stay enabled beside the new one (the lobby is
    /// entered over the main menu while its loading tasks run); the next switch without it
    /// disables them all.
    /// </summary>
    public void EnableGUI<T>(Action<T> onEnabled, bool keepEnabledGUIs) where T : GUIController
    {
        T controller = GetController<T>();

        if (!keepEnabledGUIs)
        {
            foreach (GUIController enabledController in enabledControllers)
            {
                if (enabledController != controller)
                {
                    enabledController.EnabledGUI = false;
                }
            }
            enabledControllers.Clear();
        }

        controller.EnabledGUI = true;
        if (!enabledControllers.Contains(controller))
        {
            enabledControllers.Add(controller);
        }

        GUIType guiType;
        if (TryGetGUIType(typeof(T), out guiType))
        {
            guiStateService.SetActiveGUI(guiType);
        }

        if (onEnabled != null)
        {
            onEnabled(controller);
        }
    }

    /// <summary>
    /// The scene's controller of that type is used when there is one; otherwise one is added on a
    /// new child object named after the type. Init runs once per controller.
    /// </summary>
    private T GetController<T>() where T : GUIController
    {
        GUIController known;
        if (controllers.TryGetValue(typeof(T), out known) && known != null)
        {
            return (T) known;
        }

        T controller = (T) FindObjectOfType(typeof(T));
        if (controller == null)
        {
            GameObject controllerObject = new GameObject(typeof(T).Name);
            controllerObject.transform.parent = transform;
            controller = controllerObject.AddComponent<T>();
        }

        controller.guiManager = this;
        controllers[typeof(T)] = controller;
        controller.Init();
        return controller;
    }

    private static bool TryGetGUIType(Type controllerType, out GUIType guiType)
    {
        for (Type type = controllerType; type != null; type = type.BaseType)
        {
            if (GUI_TYPES.TryGetValue(type, out guiType))
            {
                return true;
            }
        }
        guiType = default(GUIType);
        return false;
    }
}
