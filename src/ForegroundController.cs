/*
 * Keeps a group of SelectElementByClick buttons so that at most one shows its clicked sprite;
 * clicking a registered element, or choosing one by position, resets the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ForegroundController
{
    List<SelectElementByClick> elementsList;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Creates the list; it must run before AddElement or SetElements.
    /// </summary>
    public void Init()
    {
        elementsList = new List<SelectElementByClick>();
    }

    public void AddElement(SelectElementByClick element)
    {
        // Null and already registered elements are skipped, so each element is subscribed once.
        if (element && !elementsList.Contains(element))
        {
            elementsList.Add(element);
            element.ActivateEvent += SetElements;
        }
    }

    public void SetElements(SelectElementByClick element)
    {
        foreach (var item in elementsList)
        {
            item.SetForeground(item.Equals(element) ? true : false);
        }
    }

    public void SetElementByPosition(int pos)
    {
        // A position of -1 clears every highlight, and a position at or beyond the count does
        // nothing. Example: with 3 elements, pos 1 highlights only the second.
        if (elementsList.Count > pos)
        {
            var temp = pos == -1 ? null : elementsList[pos];
            foreach (var item in elementsList)
            {
                if (pos == -1)
                {
                    item.SetForeground(false);
                }
                else
                {
                    item.SetForeground(item.Equals(temp) ? true : false);
                }
            }
            
        }
    }


}
