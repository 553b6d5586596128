/*
 * Wraps a group of pointer buttons that together act as one attack control. Each sub-button's
 * pressed state is stored by its position in the group's ID list. Callback reports whether any of
 * them is still held, and sprite sets for hands, shooting and melee are swapped onto all of them
 * or onto one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using UnityEngine.EventSystems;

public class ButtonAttack : MonoBehaviour
{
    [SerializeField]
    private UIPointerDownUpElements Button;

    /// <summary>
    /// Button role IDs; IsChar treats Char, Char2 and Sniper as on-foot roles and Vehicle as the
    /// only other one.
    /// </summary>
    public const int Char = 0;
    public const int Char2 = 1;
    public const int Sniper = 3;
    public const int Vehicle = 2;

    public bool IsChar(int id)
    {
        return id == Char || id == Char2 || id == Sniper;
    }

    public Sprite HandsOn;
    public Sprite HandsOff;

    public Sprite ShootOn;
    public Sprite ShootOff;

    public Sprite MeleeOn;
    public Sprite MeleeOff;

    public event Action<int, bool> Callback;

    private int[] ids;
    /// <summary>
    /// Lazily fetches the group's IDs so callers that run before Awake still get them.
    /// </summary>
    private int[] IDs
    {
        get
        {
            if (ids == null) {
                ids = Button.GetIDS;
            }
            return ids;
        }
    }

    private bool[] clicksButtonAttack;

    enum State
    {
        None,
        Hands,
        Shoot,
        Melee
    }

    State innerState = State.None;

    void Awake()
    {
        // One flag per sub-button, sized by Button.Count; this assumes Count equals the length of
        // IDs.
        clicksButtonAttack = new bool[Button.Count];

        Button.Callback += OnCallBack;

        if (ids == null)
        {
            ids = Button.GetIDS;
        }
    }

    /// <summary>
    /// Stores the changed button's state, then ORs all flags together. If two buttons are held and
    /// one is released, the callback still gets true with the released id.
    /// </summary>
    void OnCallBack(int id, bool state)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            if (id == IDs[i])
            {
                clicksButtonAttack[i] = state;
            }
        }

        bool isClickButtonAttack = false;

        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            isClickButtonAttack = isClickButtonAttack || clicksButtonAttack[i];
        }

        if (Callback != null)
        {
            Callback(id, isClickButtonAttack);
        }
    }
    void InnerShowVisual(bool state)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.ShowVisual(IDs[i], state);
        }
    }

    void InnerShowVisualAndChangeSprite(bool state, Sprite off, Sprite on)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.ShowVisual(IDs[i], state);
            Button.SetSprites(IDs[i], off, on);
        }
    }

    void InnerChangeSprite(Sprite off, Sprite on)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.SetSprites(IDs[i], off, on);
        }
    }

    /// <summary>
    /// Here id is a position in IDs, unlike SetSprites below, which passes the id straight through.
    /// </summary>
    void InnerChangeSprite(int id, Sprite off, Sprite on)
    {
        Button.SetSprites(IDs[id], off, on);
    }

    public UIButtonInfoBase GetButtonInfo(int id)
    {
        return Button.GetButtonInfo(id);
    }

    public void Click(int id, bool state)
    {
        Button.Click(id, state);
    }
    
    public void Click2(int id, bool state, PointerEventData data)
    {
        Button.Click2(id, state, data);
    }

    public bool CheckArea(int id, Vector2 pos)
    {
        return Button.CheckTriggerArea(id, pos);
    }

    public void SetSprites(int id, Sprite spriteOff, Sprite spriteOn)
    {
        Button.SetSprites(id, spriteOff, spriteOn);
    }

    /// <summary>
    /// Clears only the local pressed flags; the group's own state is untouched.
    /// </summary>
    public void SetDefault()
    {
        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            clicksButtonAttack[i] = false;
        }
    }

    public void Active(bool state)
    {
        InnerShowVisual(state);
        Button.SetDefault();
    }

    public void ShowButton(int id, bool state)
    {
        Button.ShowVisual(id, state);
    }

    public void Clickable(int id, bool state){
        Button.ActiveClickable(id, state);
    }

    public void ClickableAll(bool state){
        Button.ActiveAllClickable(state);
    }

    public void SetHand(int id)
    {
        InnerChangeSprite(id, HandsOff, HandsOn);
    }

    public void SetMelee(int id)
    {
        InnerChangeSprite(id, MeleeOff, MeleeOn);
    }

    public void SetShoot(int id)
    {
        InnerChangeSprite(id, ShootOff, ShootOn);
    }

    /// <summary>
    /// Each mode setter returns early when the mode is unchanged. SetNone only hides the visuals,
    /// and the sprite setters do not show them again.
    /// </summary>
    public void SetNone()
    {
        if (innerState == State.None) return;

        innerState = State.None;

        InnerShowVisual(false);
    }

    public void SetHand()
    {
        if (innerState == State.Hands) return;

        innerState = State.Hands;

        InnerChangeSprite(HandsOff, HandsOn);
    }

    public void SetMelee()
    {
        if (innerState == State.Melee) return;

        innerState = State.Melee;

        InnerChangeSprite(MeleeOff, MeleeOn);
    }

    public void SetShoot()
    {
        if (innerState == State.Shoot) return;

        innerState = State.Shoot;

        InnerChangeSprite(ShootOff, ShootOn);
    }

}
