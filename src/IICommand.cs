/*
 * Inspector-assignable component wrapping a command that acts on a GameObject.
 */
using UnityEngine;


public abstract class IICommand : MonoBehaviour
{
    public abstract ICommand<GameObject> GetExecutor();
}
