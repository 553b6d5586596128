using System;
using System.Collections.Generic;
using UnityEngine;

public class ControllerEnterToBuilding : MonoBehaviour
{
    private Dictionary<int, IBuildingInteractive> Controllers;
    public static ControllerEnterToBuilding I;
    void Awake()
    {
        I = this;
        Controllers = new Dictionary<int, IBuildingInteractive>(7);
    }
    void Start()
    {
        // Built once, with labels chosen by StaticData.RUL. Each EnterToInteractive call
        // overwrites its text, sprite and OnAccept, so only the latest request's values remain.
        enterParams = new UserMessages.UserDialogMessageParams()
        {
            UIParams = new UserMessages.UserMessageUIParams()
            {
                accept = StaticData.RUL ? "Да" : "Yes",
                cancel = StaticData.RUL ? "Нет" : "No",
                isAccept = true
            }
        };
    }

    UserMessages.UserDialogMessageParams enterParams;
    public void EnterToInteractiveImmediate(ObjectType type, int id, Action callback = null)
    {
        IBuildingInteractive val;
        // An unregistered type does nothing, and the callback is not invoked.
        if (Controllers.TryGetValue((int)type, out val))
        {
            if (callback != null)
            {
                callback();
            }
            val.ActiveByID(id);
        }
    }
    public void EnterToInteractive(ObjectType type, int id , System.Action callback = null)
    {
        IBuildingInteractive act;
        if(Controllers.TryGetValue((int)type, out act))
        {
            enterParams.UIParams.main = act.WelcomeMessage;
            enterParams.UIParams.mainSprite = act.Icon;
            enterParams.OnAccept = () => 
            {
                if(callback != null)
                {
                    callback();
                }
                act.ActiveByID(id);
            };
            ManagerUserMessages.Static_SetMessage(enterParams);
        }
    }

    public void RegistryController(ObjectType type, IBuildingInteractive cntrl)
    {
        int id = (int)type;
        if(!Controllers.ContainsKey(id))
            Controllers.Add(id, cntrl);
    }

    void InitTranslations()
    {

    }
}
