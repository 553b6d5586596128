/*
 * Singleton panel that asks whether to enter a building. OpenPanel shows it, sets localized text
 * and remembers the object type and ID. The enter and close handlers hide it and raise
 * ApplyHousePanelEvent or CancelHousePanelEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EnterToHousePanel : MonoBehaviour
{
    public DataControllersManager DCManager;

    public EnterToBuildingPanelUI EnterPanelUI;
    public Button EnterButton, ExitButton;
    public Text EnterPanelText;


    private ObjectType Type;
    private int ID;
    
    private Dictionary<ObjectType, string[]> Translations = new Dictionary<ObjectType, string[]>();


    public static EnterToHousePanel Instance
    {
        get;
        private set;
    }
    
    public event UnityAction ApplyHousePanelEvent;
    public event UnityAction CancelHousePanelEvent;

    /// <summary>
    /// Only the first instance is kept, and a later one destroys its whole GameObject. The panel
    /// starts hidden in both cases.
    /// </summary>
    private void Awake()
    {
        if(!Instance)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        if (EnterPanelUI)
        {
            EnterPanelUI.Active(false);
        }
    }

    private void Start()
    {

    }

    public void OpenPanel(ObjectType type, int id)
    {
        if (EnterPanelUI)
        {
            EnterPanelUI.Active(true);
            
            string[] texts;
            // Each entry holds two strings: index 0 is used when StaticData.RUL is set and index 1
            // otherwise. Types without an entry keep the current text.
            if(EnterPanelText && Translations.TryGetValue(type, out texts))
            {
                EnterPanelText.text = StaticData.RUL ? texts[0] : texts[1];
            }

            Type = type;
            ID = id;
        }
    }

    private void EnterToHouse()
    {
        EnterPanelUI.Active(false);

        // The panel is hidden regardless, but Apply fires only when DCManager is assigned.
        if (DCManager && ApplyHousePanelEvent != null)
        {
            ApplyHousePanelEvent();
        }
    }

    private void ClosePanel()
    {
        // -1 marks that no building is selected.
        ID = -1;
        EnterPanelUI.Active(false);

        if (CancelHousePanelEvent != null)
        {
            CancelHousePanelEvent();
        }
    }

    private void InitTranslations()
    {
    }
    
}
