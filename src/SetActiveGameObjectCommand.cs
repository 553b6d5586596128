/*
 * Command component that activates or deactivates a GameObject according to m_Active, which
 * defaults to active, and always reports success.
 */
using UnityEngine;


public class SetActiveGameObjectCommandMono : IICommand
{
    [SerializeField]
    private SetActiveGameObject m_Command;

    public override ICommand<GameObject> GetExecutor()
    {
        return m_Command;
    }
}

[System.Serializable]
public class SetActiveGameObject : ICommand<GameObject>
{
    [SerializeField]
    private bool m_Active = true;

    public bool Execute(GameObject go)
    {
        go.SetActive(m_Active);
        return true;
    }
}
