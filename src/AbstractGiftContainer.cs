/*
 * Base type for gift containers: a key, plus reset, open, remove and show/hide operations.
 */
using UnityEngine;

public abstract class AbstractGiftContainer : MonoBehaviour
{
    public abstract Keys Type { get; set; }
    public abstract void SetDefault();
    public abstract void Open();
    public abstract void Remove();
    public abstract void SetActive(bool state);
}
