/*
 * A group of pointer buttons handled by one component. Each button has an ID (set in the
 * inspector, or handed out by AddButton) and a UIButtonInfoBase: the trigger image is the area
 * that takes the touch, the visual image shows SpriteUp while released and SpriteDown while held.
 * The component sits on a parent of the buttons, so the pointer events of every trigger reach it;
 * a press goes to the shown, clickable button whose area holds the pointer, and the release goes
 * to the button that the same pointer pressed. Callback(id, state) is raised with state true on
 * press and false on release; most listeners act on the release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPointerDownUpElements : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Кнопка из инспектора: её ID и данные
    /// </summary>
    [Serializable]
    public class ButtonElement
    {
        public int ID;
        public UIButtonInfoBase Info = new UIButtonInfoBase();
    }

    private class Node
    {
        public int ID;
        public UIButtonInfoBase Info;
        public bool Clickable = true;
        public bool IsPressed;
        public int PointerId;
    }

    [SerializeField]
    private ButtonElement[] m_Buttons = new ButtonElement[0];

    [NonSerialized]
    private List<Node> m_Nodes;

    /// <summary>
    /// id кнопки, состояние: true - нажата, false - отпущена
    /// </summary>
    public event Action<int, bool> Callback;

    private List<Node> Nodes
    {
        get
        {
            if (m_Nodes == null)
            {
                m_Nodes = new List<Node>(m_Buttons == null ? 1 : m_Buttons.Length);
                if (m_Buttons != null)
                {
                    for (int i = 0; i < m_Buttons.Length; i++)
                    {
                        if (m_Buttons[i] != null)
                            m_Nodes.Add(new Node() { ID = m_Buttons[i].ID, Info = m_Buttons[i].Info });
                    }
                }
            }
            return m_Nodes;
        }
    }

    /// <summary>
    /// Количество кнопок
    /// </summary>
    public int Count
    {
        get { return Nodes.Count; }
    }

    /// <summary>
    /// ID всех кнопок по порядку
    /// </summary>
    public int[] GetIDS
    {
        get
        {
            int[] ids = new int[Nodes.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = Nodes[i].ID;
            }
            return ids;
        }
    }

    private Node GetNode(int id)
    {
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].ID == id)
                return nodes[i];
        }
        return null;
    }

    /// <summary>
    /// Добавить кнопку; возвращает её ID (на один больше наибольшего)
    /// </summary>
    public int AddButton(UIButtonInfoBase element)
    {
        int id = 0;
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].ID >= id)
                id = nodes[i].ID + 1;
        }
        nodes.Add(new Node() { ID = id, Info = element });
        SetVisualState(nodes[nodes.Count - 1]);
        return id;
    }

    public UIButtonInfoBase GetButtonInfo(int id)
    {
        Node node = GetNode(id);
        if (node == null)
        {
            Debug.LogError(name + ": no button " + id);
            return null;
        }
        return node.Info;
    }

    #region Pointer

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        List<Node> nodes = Nodes;
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
            if (IsShow(nodes[i]) && nodes[i].Clickable && InArea(nodes[i], eventData.position))
            {
                Click2(nodes[i].ID, true, eventData);
                return;
            }
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        List<Node> nodes = Nodes;
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
            if (nodes[i].IsPressed && nodes[i].PointerId == eventData.pointerId)
            {
                Click2(nodes[i].ID, false, eventData);
            }
        }
    }

    /// <summary>
    /// Нажать (true) или отпустить (false) кнопку из кода. Скрытая или некликабельная кнопка не
    /// нажимается; отпустить можно только нажатую.
    /// </summary>
    public void Click(int id, bool state)
    {
        Node node = GetNode(id);
        if (node == null)
            return;

        if (state)
        {
            if (node.IsPressed || !node.Clickable || !IsShow(node))
                return;
        }
        else if (!node.IsPressed)
        {
            return;
        }

        node.IsPressed = state;
        SetVisualState(node);

        if (Callback != null)
        {
            Callback(id, state);
        }
    }

    /// <summary>
    /// Как Click, но запоминает палец, которым нажата кнопка: её отпустит только он
    /// </summary>
    public void Click2(int id, bool state, PointerEventData data)
    {
        Node node = GetNode(id);
        if (node != null && state && data != null)
        {
            node.PointerId = data.pointerId;
        }
        Click(id, state);
    }

    /// <summary>
    /// Точка экрана попадает в показанную кнопку (её TriggerTarget или OtherCheckAreaForTrigger)
    /// </summary>
    public bool CheckTriggerArea(int id, Vector2 pos)
    {
        Node node = GetNode(id);
        return node != null && IsShow(node) && InArea(node, pos);
    }

    private static bool InArea(Node node, Vector2 pos)
    {
        return InRect(node.Info.TriggerTarget, pos) || InRect(node.Info.OtherCheckAreaForTrigger, pos);
    }

    private static bool InRect(Image image, Vector2 pos)
    {
        if (image == null || !image.gameObject.activeInHierarchy)
            return false;
        return RectTransformUtility.RectangleContainsScreenPoint(image.rectTransform, pos);
    }

    private static bool IsShow(Node node)
    {
        Image target = node.Info.TriggerTarget != null ? node.Info.TriggerTarget : node.Info.Image;
        return target == null || target.gameObject.activeInHierarchy;
    }

    #endregion

    #region Visual

    /// <summary>
    /// Сбросить нажатия (без Callback) и вернуть отжатые спрайты
    /// </summary>
    public void SetDefault()
    {
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].IsPressed = false;
            SetVisualState(nodes[i]);
        }
    }

    private static void SetVisualState(Node node)
    {
        if (node.Info == null || node.Info.Image == null)
            return;
        Sprite sprite = node.IsPressed ? node.Info.SpriteDown : node.Info.SpriteUp;
        if (sprite != null)
            node.Info.Image.sprite = sprite;
    }

    /// <summary>
    /// Показать или спрятать кнопку (её картинку и область нажатия)
    /// </summary>
    public void ShowVisual(int id, bool state)
    {
        Node node = GetNode(id);
        if (node == null)
            return;
        if (node.Info.Image != null)
            node.Info.Image.gameObject.SetActive(state);
        if (node.Info.TriggerTarget != null)
            node.Info.TriggerTarget.gameObject.SetActive(state);
    }

    /// <summary>
    /// Разрешить или запретить нажатие кнопки
    /// </summary>
    public void ActiveClickable(int id, bool state)
    {
        Node node = GetNode(id);
        if (node == null)
            return;
        node.Clickable = state;
        if (node.Info.TriggerTarget != null)
            node.Info.TriggerTarget.raycastTarget = state;
    }

    public void ActiveAllClickable(bool state)
    {
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            ActiveClickable(nodes[i].ID, state);
        }
    }

    /// <summary>
    /// Задать спрайты отжатой (off) и нажатой (on) кнопки
    /// </summary>
    public void SetSprites(int id, Sprite off, Sprite on)
    {
        Node node = GetNode(id);
        if (node == null)
            return;
        node.Info.SpriteUp = off;
        node.Info.SpriteDown = on;
        SetVisualState(node);
    }

    public void SetVisualImageSprite(int id, Sprite sprite)
    {
        Node node = GetNode(id);
        if (node != null && node.Info.Image != null)
            node.Info.Image.sprite = sprite;
    }

    public void SetTriggerSprite(int id, Sprite sprite)
    {
        Node node = GetNode(id);
        if (node != null && node.Info.TriggerTarget != null)
            node.Info.TriggerTarget.sprite = sprite;
    }

    public void SetAllTriggerSprite(Sprite sprite)
    {
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            SetTriggerSprite(nodes[i].ID, sprite);
        }
    }

    public void SetColorTriggerSprite(int id, Color color)
    {
        Node node = GetNode(id);
        if (node != null && node.Info.TriggerTarget != null)
            node.Info.TriggerTarget.color = color;
    }

    public void SetAllColorTriggerSprite(Color color)
    {
        List<Node> nodes = Nodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            SetColorTriggerSprite(nodes[i].ID, color);
        }
    }

    #endregion
}
