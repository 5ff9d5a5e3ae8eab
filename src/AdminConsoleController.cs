/*
 * Routes admin console input: a line typed into the console GUI arrives through its message event
 * and is offered to each local client command in array order. Only if none claims it is the line
 * echoed to the console with a ">>> " prefix and sent to the server. Text broadcast through
 * AdminCommandCallbacks is appended to the same GUI. Start needs a scene object named
 * "_GameContainerGUI" carrying an AdminConsoleGUI. Update enables the console once, after an
 * active player exists, only when the account access level is ADMIN.
 */
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.Account;
using CalvoTra.DuelingBlades.Admin;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

public class AdminConsoleController : MonoBehaviour
{
    private AdminConsoleGUI adminConsoleGUI;
    private CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;

    private IServerConnectionService connectionService = DuelingBladesInjector.IServerConnectionService;
    private AdminCommandCallbacks adminCommandCallbacks = DuelingBladesInjector.AdminCommandCallbacks;

    /// <summary>
    /// Order matters: HandleClientCommand stops at the first command whose Handle returns true, so
    /// an earlier command shadows later ones for the same input.
    /// </summary>
    private AdminClientCommand[] adminClientCommands = new AdminClientCommand[]
    {
        new CloseConsoleCommand(),
        new SlotMachineSettingsCommand(),
        new SlotMachineSpinCommand(),
        new BuyWithDiamondCommand(),
    };

    private void Start()
    {
        GameObject containerGUIGameObject = GameObject.Find("_GameContainerGUI");
        adminConsoleGUI = containerGUIGameObject.GetComponent<AdminConsoleGUI>();

        // Console input now flows GUI -> SendCommand; server messages flow callbacks -> GUI on the
        // next line.
        adminConsoleGUI.onAdminConsoleMessageEvent += SendCommand;
        adminCommandCallbacks.OnAdminConsoleMsg += adminConsoleGUI.AppendConsoleMessage;
        foreach (var adminClientCommand in adminClientCommands)
        {
            // Each command gets the GUI before Init runs, so Init may already use it.
            adminClientCommand.adminConsoleGUI = adminConsoleGUI;
            adminClientCommand.Init();
        }
    }

    private void OnDestroy()
    {
        // Both fields can be null here, for example if Start never ran or the GUI lookup failed.
        if (adminCommandCallbacks != null && adminConsoleGUI != null)
        {
            adminCommandCallbacks.OnAdminConsoleMsg -= adminConsoleGUI.AppendConsoleMessage;
        }
    }

    void Update()
    {
        // The IsAdminConsoleInitialized flag makes this block run only once, on the first frame
        // that has an active player.
        if (adminConsoleGUI != null && !adminConsoleGUI.IsAdminConsoleInitialized &&
            charDataContainer.ActivePlayer != null)
        {
            adminConsoleGUI.IsAdminConsoleInitialized = true;
            var canAccessConsole = charDataContainer.AccountAccessLevel == AccessLevel.ADMIN;
            adminConsoleGUI.SetCanUseAdminConsole(canAccessConsole);
        }
    }

    public void SendCommand(string command)
    {
        if (HandleClientCommand(command))
        {
            return;
        }

        adminConsoleGUI.AppendConsoleMessage(">>> " + command);
        connectionService.SendAdminCommand(command);
    }

    /// <summary>
    /// Returns true as soon as one command handles the text; false means the text goes to the
    /// server.
    /// </summary>
    private bool HandleClientCommand(string msgToSend)
    {
        foreach (var adminClientCommand in adminClientCommands)
        {
            if (adminClientCommand.Handle(msgToSend))
            {
                return true;
            }
        }
            
        return false;
    }
}
