/*
 * Makes sure only one popup shows at a time. Start picks the first PopupWindowGUI component on the
 * "_GameContainerGUI" object, and every later call goes through it, so Start must have run before
 * Enable_Popup or Disable_Popup. Enable_Popup shows a popup at once when none is open and
 * otherwise queues it. OnPopupDisabled clears the open flag and shows the next queued request in
 * arrival order.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using UnityEngine;

[ExecuteInEditMode]
public class PopupWindow : MonoBehaviour
{
    private PopupWindowGUI popupWindowGui;

    /// <summary>
    /// True from the moment a popup is handed to the GUI until OnPopupDisabled runs with an empty
    /// queue.
    /// </summary>
    private bool isOn;

    private readonly PopupWindowTemplateData popupWindowTemplateData = DuelingBladesInjector.PopupWindowTemplateData;

    private readonly Queue<PopupRequest> popupRequestQueue = new Queue<PopupRequest>();

    // Use this for initialization
    private void Start()
    {
        var guiContainer = GameObject.Find("_GameContainerGUI");

        // Stops at the first match, so if the container has two PopupWindowGUI components, only
        // the earlier one is used.
        foreach (var popupWindowGuiComponent in guiContainer.GetComponents<MonoBehaviour>())
        {
            if (popupWindowGuiComponent is PopupWindowGUI)
            {
                popupWindowGui = popupWindowGuiComponent as PopupWindowGUI;
                break;
            }
        }

        // The Unity GUI's own close button closes the popup there; its event shows the next one.
        var unityGui = popupWindowGui as PopupWindowUnityGUI;
        if (unityGui != null) unityGui.OnPopupDisabledEvent += OnPopupDisabled;
    }

    public void Enable_Popup(Popup id, params PopupOption[] options)
    {
        if (isOn)
        {
            popupRequestQueue.Enqueue(new PopupRequest(id, options));
        }
        else
        {
            isOn = true;
            popupWindowGui.EnablePopup(id, options);
        }
    }

    public void Disable_Popup()
    {
        if (!isOn) return;

        popupWindowGui.Disable_Popup();
        // No close event is hooked for any other GUI, so the next queued popup is shown right
        // away.
        if (!(popupWindowGui is PopupWindowUnityGUI)) OnPopupDisabled();
    }

    public void ClearPopupQueue()
    {
        popupRequestQueue.Clear();
    }

    public bool IsDisplayingPopup()
    {
        return isOn;
    }

    private void OnPopupDisabled()
    {
        isOn = false;

        if (popupRequestQueue.Count <= 0) return;

        // Set again before the dequeued popup is shown, so Enable_Popup calls made meanwhile keep
        // queueing.
        isOn = true;

        var popupRequest = popupRequestQueue.Dequeue();
        popupWindowGui.EnablePopup(popupRequest.id, popupRequest.Options);
    }

    private class PopupRequest
    {
        public readonly Popup id;
        public readonly PopupOption[] Options;

        public PopupRequest(Popup id, params PopupOption[] options)
        {
            this.id = id;
            Options = options;
        }
    }
}
