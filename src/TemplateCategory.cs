/*
 * Generic base for a category that holds a list of models and fills itself in Init.
 */
using System.Collections.Generic;

[System.Serializable]
public abstract class TemplateCategory<T> : IdentifierClass
{
    public int Available;
    public int Visible;

    public List<T> Models;

    public abstract void Init();
}
