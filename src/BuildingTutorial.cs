/*
 * Runs a click-through tutorial on the building panel, started from a house door. Entering the
 * door opens the house panel, and accepting it calls StartTutorial, which gathers every Button
 * under BuildingPanelUI and shows step 0. Each step highlights one TutorialElement, wires its
 * click to NextStep and disables the other gathered buttons. After the last step, EndTutorial
 * re-enables them and stops listening to the door, so the tutorial runs once per component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class BuildingTutorial : MonoBehaviour,ITutorialScheme
{
    [Header("Tutorial steps:")]
    public TutorialStep[] StepsForTutorial;
    [HideInInspector]
    public List<Button> LockedObjects;

    [Header("Objects:")]
    public MapInteractiveObject HomeDoor;
    public GameObject BuildingPanelUI;
    public HintPanel PanelForHints;

    /// <summary>
    /// Index into StepsForTutorial of the step currently shown.
    /// </summary>
    int current;
    bool isTutorialCompleted;
    bool isRussian;

    void Start()
    {
        InitTutorial();
    }

    public void InitTutorial()
    {

        isRussian = StaticData.RUL;

        if(HomeDoor)
        {
            HomeDoor.Enter += AddEvents;
        }
    }

    public void NextStep()
    {
        StepsForTutorial[current].HighlightedElement.SetForeground(false, AnimationsInCanvas.TypeAnimation.SwipeImage);
        // Detaching here means each element's button calls NextStep only while it is the current
        // step.
        StepsForTutorial[current].HighlightedElement.RemoveCallback(NextStep);

        current++;

        // Example: with 3 steps, clicking on step index 2 makes current 3, which ends the
        // tutorial.
        if (current >= StepsForTutorial.Length)
        {
            EndTutorial();
        }
        else
        {
            SetCurrentStep();
        }
    }

    void SetCurrentStep()
    {
        StepsForTutorial[current].HighlightedElement.SetCallback(NextStep);
        StepsForTutorial[current].HighlightedElement.SetForeground(true, StepsForTutorial[current].ElementAnimationType);
        LockButtons(StepsForTutorial[current].HighlightedElement.SelfButton);
        if (PanelForHints)
        {
        }
    }

    /// <summary>
    /// With unlockAll every button is enabled; otherwise only the button equal to unlockedButton
    /// stays enabled, and a null unlockedButton disables all of them.
    /// </summary>
    void LockButtons(Button unlockedButton, bool unlockAll = false)
    {
        if (LockedObjects.Count > 0)
        {
            foreach (var obj in LockedObjects)
            {
                if (obj)
                {
                    bool state = unlockAll ? true : (unlockedButton ? obj.Equals(unlockedButton) : false);
                    obj.enabled = state;
                }
            }
        }
    }

    void AddEvents()
    {

        if (EnterToHousePanel.Instance)
        {
            EnterToHousePanel.Instance.OpenPanel(HomeDoor.Type, HomeDoor.ID);
            // Apply starts the tutorial and Cancel only drops these subscriptions; StartTutorial
            // drops them too, so each door entry subscribes afresh.
            EnterToHousePanel.Instance.ApplyHousePanelEvent += StartTutorial;
            EnterToHousePanel.Instance.CancelHousePanelEvent += DeleteEvents;
        }
    }

    void DeleteEvents()
    {
        if (EnterToHousePanel.Instance)
        {
            EnterToHousePanel.Instance.ApplyHousePanelEvent -= StartTutorial;
            EnterToHousePanel.Instance.CancelHousePanelEvent -= DeleteEvents;
        }
    }

    public void StartTutorial()
    {
        DeleteEvents();
        // Once completed, entering the house and accepting no longer restarts the steps.
        if (isTutorialCompleted == false)
        {
            if (BuildingPanelUI)
            {
                LockedObjects = new List<Button>();
                var buttons = BuildingPanelUI.GetComponentsInChildren<Button>();
                for (int i = 0; i < buttons.Length; i++)
                {
                    LockedObjects.Add(buttons[i]);
                }
            }

            current = 0;
            SetCurrentStep();
        }
    }

    public void EndTutorial()
    {
        isTutorialCompleted = true;

        if (HomeDoor)
        {
            HomeDoor.Enter -= AddEvents;
        }

        LockButtons(null, true);
    }
}
