/*
 * Base for holders of a single target of type T that subclasses store and compare.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class AbstractTarget<T> : ITarget<T>
{
  public abstract T Target
  {
    get;
    set;
  }

  public abstract bool CheckTarget(T target);
}
