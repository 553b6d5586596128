/*
 * Builds and runs the pause-menu weapon chooser. Awake indexes child UIButtonChooseWeapon
 * components by TypeButton and forwards their clicks as ChooseWeapon events. OnEnable blurs the
 * main camera, raises ActiveEvent(true) and fills a vertical scroll with horizontal layouts, one
 * per weapon subtype, holding one element per available weapon kind. m_ElementIDs maps each
 * (element ID, subtype) pair to a weapon kind, so a selection in a layout becomes
 * ChooseWeaponInFamily. m_CurrentElements stops a kind being added twice across enables. After
 * filling, each layout is given its current weapon and ammo text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;




public class UIPanelChooseWeaponInPause : MonoBehaviour
{
    [SerializeField]
    private GameObject m_HorizontalLayoutTemplate;
    [SerializeField]
    private ScrollRectEvents m_VerticalScrollRect;
	private float m_HorizontalScrollHeight;
    
    public event Action<bool> ActiveEvent;
    public event Action<int> ChooseWeapon;

	private Dictionary<int, UIButtonChooseWeapon> ButtonsChooseWeaponPanels;

	[SerializeField]
	private float m_VerticalDragThreshold = 0.5f;

	[SerializeField]
	private float m_VerticalDragRatio = 1;

	/// <summary>
	/// A button is clickable when its weapon is active or available; label, description and alpha
	/// are only set for active ones.
	/// </summary>
	private void Set(UIButtonChooseWeapon but , ChooseWeaponData data)
	{
        Debug.LogError("set");
        but.ActiveClickable(data.StatusActive || data.StatusAvailable);
        but.Active(data.StatusActive);
        if(data.StatusActive)
        {
            but.Set(data.IsLabel, data.IsCurrent, data.Description);
            but.AlphaActive(data.StatusAvailable);
        }
	}

	public void UpdateUIOneWeapon(ChooseWeaponData data)
	{
        UIButtonChooseWeapon uIButtonChooseWeapon;
        // Data for a subtype that has no button is ignored.
        if (ButtonsChooseWeaponPanels.TryGetValue((int)data.SubType, out uIButtonChooseWeapon))
		{
            Set(uIButtonChooseWeapon, data);
		}
    }
    private void OnClickButton(UIButtonChooseWeapon but)
	{
        if (ChooseWeapon != null)
            ChooseWeapon((int)but.TypeButton);
    }

	public void SetChoosedButton(int subtype , bool state)
	{
		UIButtonChooseWeapon UIButton;
        if (ButtonsChooseWeaponPanels.TryGetValue(subtype , out UIButton))
		{
			UIButton.SetImage(state);
		}
	}


	void OnEnable()
	{
		CameraUtillity.MainBlur(true);
		AddAllWeaponsAvailable();
		if (ActiveEvent != null)
			ActiveEvent(true);
        // This second pass adds nothing already in m_CurrentElements, but it refreshes ammo text
        // and current selection after the ActiveEvent handlers have run.
        AddAllWeaponsAvailable();
    }
	void OnDisable()
	{
		CameraUtillity.MainBlur(false);
		if (ActiveEvent != null)
			ActiveEvent(false);
	}
    void Awake()
    {
		
        var buttons = GetComponentsInChildren<UIButtonChooseWeapon>(true);
		ButtonsChooseWeaponPanels = new Dictionary<int, UIButtonChooseWeapon>(buttons.Length);
		// When two buttons share a TypeButton, the first is kept and the later ones get no click
		// handler.
		for (int i = 0, type; i < buttons.Length; ++i)
		{
			type = (int)buttons[i].TypeButton;
			if (ButtonsChooseWeaponPanels.ContainsKey(type) == false)
			{
				ButtonsChooseWeaponPanels.Add(type , buttons[i]);
				buttons[i].ClickEvent += OnClickButton;
			}
		}
	}
    
	private List<int> m_CurrentElements = new List<int>(10);
	private List<UIInventoryHorizontalLayout> m_HorizontalLayouts = new List<UIInventoryHorizontalLayout>(5);

	/// <summary>
	/// Key class for m_ElementIDs; the comparer below gives it value equality, so a fresh instance
	/// in OnSelectWeapon finds a stored entry.
	/// </summary>
	private class LayoutElementID
	{
		public int ID;
		public int Subtype;
	}
	private Dictionary<LayoutElementID, int> m_ElementIDs = new Dictionary<LayoutElementID, int>(10, new LayoutElementIDComparer());
	private class LayoutElementIDComparer : IEqualityComparer<LayoutElementID>
	{
		public bool Equals(LayoutElementID x, LayoutElementID y)
		{
			return x.ID == y.ID && x.Subtype == y.Subtype;
		}

		public int GetHashCode(LayoutElementID obj)
		{
			// The XOR hash can collide: ID 1 with subtype 2 and ID 2 with subtype 1 both give 3.
			// Equals still tells them apart.
			return obj.ID ^ obj.Subtype;
		}
	}

    /// <summary>
    /// Buffer filled by GetAvailableWeapons; only the first count entries are valid after each
    /// call.
    /// </summary>
    private GlobalWeapon[] m_ListWeapons = new GlobalWeapon[WeaponStaticData.CountKinds];

    /// <summary>
    /// Walks every WeaponsSubTypes value, skips subtypes with no WeaponData, and adds each item
    /// that CheckAvailable accepts with 0 and that is not yet shown, then refreshes layouts as
    /// AddAllWeaponsAvailable does.
    /// </summary>
    private void AddAllWeaponsAvailable2()
    {
        WeaponsSubTypes[] subtypes = (WeaponsSubTypes[])Enum.GetValues(typeof(WeaponsSubTypes));
        WeaponData wd;
        LayoutElementID id;
        PlayerWeaponControl Family = MonoSingleton<PlayerController>.I.ControlWeapon;
        for (int i = 0; i < subtypes.Length; i++)
        {
            wd = StaticDataObjects.Weapons.GetData<WeaponData>((int)subtypes[i]);
            if (wd == null)
                continue;
            Family.GetCurrentChooseWeaponInFamily(subtypes[i]);
            for (int j = 0; j < wd.Items.Length; j++)
            {
                if (Family.CheckAvailable((WeaponsKinds)wd.Items[j].TYPE, 0) && !m_CurrentElements.Contains(wd.Items[j].TYPE))
                {
                    id = new LayoutElementID();
                    id.ID = AddElementInCategory(wd.Items[j].TYPE, wd.Items[j].SUBTYPE);
                    m_CurrentElements.Add(wd.Items[j].TYPE);
                    if (id.ID > -1)
                    {
                        id.Subtype = wd.Items[j].SUBTYPE;
                        m_ElementIDs.Add(id, wd.Items[j].TYPE);
                    }
                }
            }
        }
        for (int i = m_HorizontalLayouts.Count - 1; i >= 0; --i)
        {
            var currentInLayout = Family.GetCurrentChooseWeaponInFamily((WeaponsSubTypes)m_HorizontalLayouts[i].Type);
            int idInLayout = -1;
            string amm = string.Empty;
            if (currentInLayout != null)
            {
                foreach (KeyValuePair<LayoutElementID,int> item in m_ElementIDs)
                {
                    if (item.Value == currentInLayout.TYPE)
                    {
                        idInLayout = item.Key.ID;
                        break;
                    }
                }
                amm = currentInLayout.Ammo.CurCountAmmoInCage.ToString() + "/" + currentInLayout.Ammo.CountAmmo.ToString();
            }
            m_HorizontalLayouts[i].SetAmmo(amm);
            m_HorizontalLayouts[i].Final(idInLayout);
        }
    }
	/// <summary>
	/// Follows the priority order of subtypes, skipping ADDITIONAL, and adds the first available
	/// weapon found for each subtype. With priority [2, 0], a subtype-2 weapon at buffer index 3 is
	/// added before a subtype-0 weapon at index 1.
	/// </summary>
	private void AddAllWeaponsAvailable()
	{
		LayoutElementID id;
        PlayerWeaponControl Family = MonoSingleton<PlayerController>.I.ControlWeapon;
        int count = Family.GetAvailableWeapons(m_ListWeapons);
        var priority = MonoSingleton<ChooseWeaponController>.I.PriorityToSubtypeList();
        // With no available weapons nothing is added, but the layouts below are still refreshed.
        if (count > 0)
        {
            for (int i = 0; i < priority.Length; i++)
            {
                if (priority[i] == (int)WeaponsSubTypes.ADDITIONAL)
                    continue;
                var index = -1;
                for (int j = 0; j < count; j++)
                {
                    if (m_ListWeapons[j].SUBTYPE == priority[i])
                    {
                        index = j;
                        break;
                    }
                }
                if (index == -1)
                    continue;

                var wp = m_ListWeapons[index];
                if (m_CurrentElements.Contains(wp.TYPE))
                    continue;
                if (!m_CurrentElements.Contains(wp.TYPE))
                {
                    id = new LayoutElementID();
                    id.ID = AddElementInCategory(wp.TYPE, wp.SUBTYPE);
                    // The kind is recorded even when no element was created (ID -1), so kinds
                    // without a sprite are not retried on later enables.
                    m_CurrentElements.Add(wp.TYPE);
                    if (id.ID > -1)
                    {
                        id.Subtype = wp.SUBTYPE;
                        m_ElementIDs.Add(id, wp.TYPE);
                    }
                }
            }
        }

        // For each layout, finds the element ID mapped to its current weapon kind by scanning
        // values, or -1 if there is none. The ammo text is the loaded count, "/", then the total
        // count, for example "12/60", or empty when no weapon is current.
        for (int i = m_HorizontalLayouts.Count - 1; i >= 0; --i)
        {
            var currentInLayout = Family.GetCurrentChooseWeaponInFamily((WeaponsSubTypes)m_HorizontalLayouts[i].Type);
            int idInLayout = -1;
            string amm = string.Empty;
            if (currentInLayout != null)
            {
                foreach (KeyValuePair<LayoutElementID, int> item in m_ElementIDs)
                {
                    if (item.Value == currentInLayout.TYPE)
                    {
                        idInLayout = item.Key.ID;
                        break;
                    }
                }
                amm = currentInLayout.Ammo.CurCountAmmoInCage.ToString() + "/" + currentInLayout.Ammo.CountAmmo.ToString();
            }
            m_HorizontalLayouts[i].SetAmmo(amm);
            m_HorizontalLayouts[i].Final(idInLayout);
        }
    }
	/// <summary>
	/// Returns -1 when the kind has no category sprite. Otherwise it reuses the layout whose Type
	/// equals subtype, or creates one, and returns whatever AddContent gives for the new element.
	/// </summary>
	private int AddElementInCategory(int kind, int subtype)
	{
		var temp = MonoSingleton<SpriteData>.I.GetCategoryWeaponSpriteByKind(kind);
		if (temp == null)
			return -1;
		
		UIInventoryHorizontalLayout layout = null;
		for (int i = m_HorizontalLayouts.Count - 1; i >= 0; --i)
		{
			if(m_HorizontalLayouts[i].Type == subtype)
			{
				layout = m_HorizontalLayouts[i];
				break;
			}
		}

		if (layout == null)
		{
			layout = GetHorizontalLayout();
			layout.Type = subtype;
		}

		return layout.AddContent(temp);
	}
    /// <summary>
    /// Unknown (id, subtype) pairs are ignored; a known pair switches the player to the mapped
    /// weapon kind.
    /// </summary>
    private void OnSelectWeapon(int id, int subtype)
    {
        var temp = new LayoutElementID() { ID = id, Subtype = subtype };
        int kind = -1;
        if (m_ElementIDs.TryGetValue(temp, out kind))
        {
            MonoSingleton<PlayerController>.I.ControlWeapon.ChooseWeaponInFamily((WeaponsKinds)kind);
        }
    }
	/// <summary>
	/// Passes mostly vertical drags from a horizontal row on to the vertical scroll. With threshold
	/// 0.5, a delta of (10, 6) has a ratio of 0.6 and scrolls by 6, while (10, 4) has a ratio of
	/// 0.4 and is ignored; a purely vertical delta always scrolls.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if ((delta.x == 0 && delta.y != 0) || (delta.x != 0 && Mathf.Abs(delta.y / delta.x) > m_VerticalDragThreshold))
		{
			Vector2 ctPos = m_VerticalScrollRect.content.anchoredPosition;
			ctPos.y += delta.y;
			m_VerticalScrollRect.SetContentPosition(ctPos);
		}
	}

	/// <summary>
	/// Instantiates the template, moves its ScrollRect under the vertical content while keeping its
	/// world position, resets its scale, and hooks drag and select. The content height is then set
	/// to layout count times background height, for example 3 × 120 = 360.
	/// </summary>
	private UIInventoryHorizontalLayout GetHorizontalLayout()
	{
		var h = GameObject.Instantiate<GameObject>(m_HorizontalLayoutTemplate).GetComponentInChildren<UIInventoryHorizontalLayout>();
		RectTransform rc = h.ScrollRect.transform as RectTransform;

		rc.SetParent(m_VerticalScrollRect.content, true);
		rc.localScale = Vector3.one;

		h.Init();
		h.ScrollRect.Drag += OnDrag;
		h.SelectCallback += OnSelectWeapon;

		m_HorizontalLayouts.Add(h);


		var vals = m_VerticalScrollRect.content.sizeDelta;
		vals.y = m_HorizontalLayouts.Count * h.BackgroundSize.y;
		m_VerticalScrollRect.content.sizeDelta = vals;

        return h;
    }
}
