using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Tutorial;
using CalvoTra.DuelingBlades.Tutorial.MainMenu.Actions;
using UnityEngine;

/// <summary>
/// Runs tutorial states one after another in the order they were registered. A state finishes
/// through OnFinishedState; the next one starts after the given delay, once the finished state
/// has been cleaned up. Update and GUI states get their per-frame calls while current.
/// </summary>
public abstract class TutorialManager : MonoBehaviour
{
    private readonly GUIStateService guiStateService = DuelingBladesInjector.GUIStateService;

    private readonly List<TutorialState> tutorialStates = new List<TutorialState>();

    protected TutorialState currentState;

    /// <summary>
    /// Real time at Init, so logged state times count from the start of the tutorial.
    /// </summary>
    protected float tutorialStartTime;

    /// <summary>
    /// Adds the click and dialog states of the containers on this object, after any states that
    /// were registered already.
    /// </summary>
    protected virtual void Init()
    {
        tutorialStartTime = Time.realtimeSinceStartup;

        ClickActionContainer clickActionContainer = GetComponent<ClickActionContainer>();
        if (clickActionContainer != null)
        {
            foreach (TutorialState clickAction in clickActionContainer.CreateClickActionEntities(this))
            {
                registerTutorialState(clickAction);
            }
        }

        DialogDataContainer dialogDataContainer = GetComponent<DialogDataContainer>();
        if (dialogDataContainer != null)
        {
            foreach (TutorialState dialog in dialogDataContainer.CreateDialogEntities(this))
            {
                registerTutorialState(dialog);
            }
        }
    }

    protected void registerTutorialState(TutorialState tutorialState)
    {
        tutorialStates.Add(tutorialState);
    }

    /// <summary>
    /// Starts the first registered state at once.
    /// </summary>
    protected void startTutorial()
    {
        if (tutorialStates.Count > 0)
        {
            StartCoroutine(startState(tutorialStates[0].StateName, 0f));
        }
    }

    /// <summary>
    /// Starts the named state whatever the current one is; the states after it follow in order.
    /// </summary>
    protected void ForceStartState(string stateName, float delay)
    {
        StartCoroutine(startState(stateName, delay));
    }

    /// <summary>
    /// After cleanupDelay seconds the current state is cleaned up and the state registered after
    /// it starts; after the last state the tutorial has ended.
    /// </summary>
    public void OnFinishedState(float cleanupDelay)
    {
        int nextIndex = tutorialStates.IndexOf(currentState) + 1;
        if (nextIndex < tutorialStates.Count)
        {
            StartCoroutine(startState(tutorialStates[nextIndex].StateName, cleanupDelay));
        }
        else
        {
            StartCoroutine(endTutorial(cleanupDelay));
        }
    }

    protected virtual IEnumerator startState(string startStateName, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if (currentState != null)
        {
            currentState.Cleanup();
        }

        currentState = findState(startStateName);
        guiStateService.IsTutorialActive = true;
        currentState.Start();

        if (currentState is InstantTutorialState)
        {
            OnFinishedState(currentState.ActionTemplate.DelayNextState);
        }
    }

    private IEnumerator endTutorial(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if (currentState != null)
        {
            currentState.Cleanup();
            currentState = null;
        }
        guiStateService.IsTutorialActive = false;
    }

    /// <summary>
    /// Looks for the name from the state after the current one on, so a name used twice resolves
    /// to the occurrence that comes next.
    /// </summary>
    private TutorialState findState(string stateName)
    {
        int startIndex = tutorialStates.IndexOf(currentState) + 1;
        for (int i = 0; i < tutorialStates.Count; i++)
        {
            TutorialState tutorialState = tutorialStates[(startIndex + i) % tutorialStates.Count];
            if (tutorialState.StateName == stateName)
            {
                return tutorialState;
            }
        }
        throw new KeyNotFoundException("No tutorial state named " + stateName);
    }

    private void Update()
    {
        UpdateTutorialState updateState = currentState as UpdateTutorialState;
        if (updateState != null)
        {
            updateState.OnUpdate();
        }
    }

    private void OnGUI()
    {
        GuiTutorialState guiState = currentState as GuiTutorialState;
        if (guiState != null)
        {
            guiState.OnGUI();
        }
    }

    /// <summary>
    /// A level load finishes a current WaitLevelLoadAction.
    /// </summary>
    protected virtual void OnLevelWasLoaded(int levelId)
    {
        if (currentState is WaitLevelLoadAction)
        {
            OnFinishedState(currentState.ActionTemplate.DelayNextState);
        }
    }

    private void OnDisable()
    {
        if (currentState != null)
        {
            guiStateService.IsTutorialActive = false;
        }
    }
}
