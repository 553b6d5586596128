/*
 * Relays weapon selection between the player's weapon control and two UI panels: in-game buttons
 * that step through weapon subtypes in a fixed priority order, and a pause panel that lists one
 * entry per subtype. Change events from the weapon control are turned into Args and broadcast
 * through ChooseEvent, tagged with whether the pause panel is open. When
 * ChangeWeaponOnHeroAfterDeactivePausePanel is set, a choice made in the pause panel is remembered
 * and applied only when the panel closes; otherwise it is applied at once. OnAwake must fill the
 * priority tables before anything reads them. Start must assign chooseWeaponControl before calling
 * Subscribe, because Subscribe returns early while it is null.
 */
using System;
using UnityEngine;

public class ChooseWeaponController : MonoSingleton<ChooseWeaponController>
{
    /// <summary>
    /// Payload of ChooseEvent: the panel state at the moment the event is raised, the kind of
    /// change, and the weapon data built by GetWeaponData.
    /// </summary>
    public class Args
    {
        public TypeChooseWeaponPanel TypePanel;
        public TypeChangeWeapon Type;
        public ChooseWeaponData Data;

        public bool IsGamePanel { get { return TypePanel == TypeChooseWeaponPanel.Game; } }
        public bool IsPausePanel { get { return TypePanel == TypeChooseWeaponPanel.Pause; } }

        public bool IsChangeWeaponData { get { return Type == TypeChangeWeapon.ChangeData; } }
        public bool IsChangeCurrentWeaponWData { get { return Type == TypeChangeWeapon.ChangeCurrentData; } }
        public bool IsSwitchWeapon { get { return Type == TypeChangeWeapon.Switch; } }
    }

    public enum TypeChangeWeapon { None, Switch, ChangeData, ChangeCurrentData }
    public enum TypeChooseWeaponPanel { None, Game, Pause }

    public event Action<Args> ChooseEvent;

    //должно ли смениться оружие на выбранный саб-тип (или остаётся тем на котором остановился)
    //после закрытия паузы в момент открытого меню выбора оружия
    public bool ChangeWeaponOnHeroAfterDeactivePausePanel;

    [SerializeField]
    private bool m_BlockChoosePanel;

    [SerializeField]
    private UIPanelChooseWeaponInPause UIPanelInPause;
    [SerializeField]
    private UIPanelChooseWeaponInGame UIPanelInGame;

    /// <summary>
    /// Pause while the pause panel is open, Game otherwise; it is copied into every Args that
    /// CallChooseEvent raises.
    /// </summary>
    private TypeChooseWeaponPanel innerState;
    private void CallChooseEvent(TypeChangeWeapon type, ChooseWeaponData data)
    {
        if (ChooseEvent != null) ChooseEvent(new Args { TypePanel = innerState, Type = type, Data = data });
    }

    private IChooseWeapon chooseWeaponControl;

    /// <summary>
    /// Acts only when state is false. Id 0 steps back, 1 steps forward and 2 opens the inventory;
    /// any other id is ignored.
    /// </summary>
    private void OnClickChooseWeaponUI(int id, bool state)
    {
        if (state)        
            return;        

        switch (id)
        {
            case 0:
                ChoosePrevWeapon();
                break;
            case 1:
                ChooseNextWeapon();
                break;
            case 2:
                OpenInventory();
                break;
        }
    }

    private int CountSubTypes = WeaponStaticData.CountSubtypes;
    /// <summary>
    /// Two inverse lookup tables filled by InitPriority; indexing either one with a value outside
    /// the array range throws.
    /// </summary>
    private int[] priorityToSubtype = new int[WeaponStaticData.CountSubtypes];
    private int[] subtypeToPriority = new int[WeaponStaticData.CountSubtypes];

    public WeaponsSubTypes PriorityToSubtype(int priority) { return (WeaponsSubTypes)priorityToSubtype[priority]; }
    public int SubtypeToPriority(WeaponsSubTypes subtype) { return SubtypeToPriority((int)subtype); }
    public int SubtypeToPriority(int subtype) { return subtypeToPriority[subtype]; }
    /// <summary>
    /// Both list getters return the live arrays, so a caller that writes into them changes the
    /// order every other user sees.
    /// </summary>
    public int[] SubtypeToPriorityList() { return subtypeToPriority; }
    public int[] PriorityToSubtypeList() { return priorityToSubtype; }

    //заполнить массивы приоритетов (нужно чтоб другие скрипты только их юзали)
    private void InitPriority()
    {
        // The two tables must stay inverse: priority 3 maps to ASSAULTRIFLE and ASSAULTRIFLE maps
        // back to 3. Reordering one table without the other breaks cycling.
        priorityToSubtype[0] = (int)WeaponsSubTypes.MELEE;
        priorityToSubtype[1] = (int)WeaponsSubTypes.PISTOL;
        priorityToSubtype[2] = (int)WeaponsSubTypes.SUBMACHINEGUN;
        priorityToSubtype[3] = (int)WeaponsSubTypes.ASSAULTRIFLE;
        priorityToSubtype[4] = (int)WeaponsSubTypes.SHOTGUN;
        priorityToSubtype[5] = (int)WeaponsSubTypes.SNIPERRIFLE;
        priorityToSubtype[6] = (int)WeaponsSubTypes.LAUNCHER;
        priorityToSubtype[7] = (int)WeaponsSubTypes.SWORD;
        priorityToSubtype[8] = (int)WeaponsSubTypes.GRENADE;
        priorityToSubtype[9] = (int)WeaponsSubTypes.MOLOTOV;
        priorityToSubtype[10] = (int)WeaponsSubTypes.EXPLOSIVE;

        subtypeToPriority[(int)WeaponsSubTypes.MELEE] = 0;
        subtypeToPriority[(int)WeaponsSubTypes.PISTOL] = 1;
        subtypeToPriority[(int)WeaponsSubTypes.SUBMACHINEGUN] = 2;
        subtypeToPriority[(int)WeaponsSubTypes.ASSAULTRIFLE] = 3;
        subtypeToPriority[(int)WeaponsSubTypes.SHOTGUN] = 4;
        subtypeToPriority[(int)WeaponsSubTypes.SNIPERRIFLE] = 5;
        subtypeToPriority[(int)WeaponsSubTypes.LAUNCHER] = 6;
        subtypeToPriority[(int)WeaponsSubTypes.SWORD] = 7;
        subtypeToPriority[(int)WeaponsSubTypes.GRENADE] = 8;
        subtypeToPriority[(int)WeaponsSubTypes.MOLOTOV] = 9;
        subtypeToPriority[(int)WeaponsSubTypes.EXPLOSIVE] = 10;
    }

    //передаём true если нужно выбор следующего иначе false
    private void ChooseDirectionWeapon(bool dir)
    {
        // Starts at the current subtype's priority and moves one slot at a time in the chosen
        // direction, wrapping around. It takes at most cntSubtypes steps and makes the first held
        // subtype current. Example with 11 slots and SHOTGUN (4) current, going forward: it tries
        // 5 SNIPERRIFLE, then 6 LAUNCHER, and so on. Going back from MELEE (0) it wraps to 10
        // EXPLOSIVE. If nothing matches, the weapon stays as it is.
        int cntSubtypes = CountSubTypes;
        if (cntSubtypes < 2)
        {
            return;
        }

        WeaponsSubTypes newSubtype = chooseWeaponControl.CurrentSubTypeWeapon;

        int newSubtypeIndex = subtypeToPriority[(int)newSubtype];
        int cnt = 0;
        do
        {
            // Going forward wraps with modulo. Going back needs the manual wrap on the next line,
            // because C# % keeps the sign of a negative operand.
            newSubtypeIndex = dir ? (newSubtypeIndex + 1) % cntSubtypes : newSubtypeIndex - 1;
            if (!dir && newSubtypeIndex < 0) newSubtypeIndex = cntSubtypes - 1;

            cnt++;
            newSubtype = (WeaponsSubTypes)priorityToSubtype[newSubtypeIndex];

            // A continue in a do-while jumps to the loop condition, so a skipped FISTS slot still
            // counts toward the cntSubtypes limit.
            if (newSubtype == WeaponsSubTypes.FISTS) continue;
            if (chooseWeaponControl.CheckChosenWeaponInFamily(newSubtype))
            {
                chooseWeaponControl.SetCurrentWeapon(newSubtype);
                break;
            }
        }
        while (cnt < cntSubtypes);
    }

    //переключатели оружия
    public void ChooseNextWeapon() { ChooseDirectionWeapon(true); }
    public void ChoosePrevWeapon() { ChooseDirectionWeapon(false); }

    private void OpenInventory()
    {
        // Does nothing when no pause panel instance is available.
        if (UIPausePanel.Can) UIPausePanel.I.InfoGame.OpenInventory();
    }

    /// <summary>
    /// A reusable buffer passed by ref to GetChoosedInFamilies, which returns how many of its
    /// leading entries are valid.
    /// </summary>
    private GlobalWeapon[] weapons = new GlobalWeapon[WeaponStaticData.CountSubtypes];

    public void ActiveChooseWeaponPausePanel(bool state) { if (state) OnActiveChoosePausePanel(); else OnCloseChoosePausePanel(); }

    private void OnActivityChooseWeaponPausePanel(bool state)
    {
        ActiveChooseWeaponPausePanel(state);
    }
    private void UpdatePausePanel()
    {
        // In deferred mode the highlighted subtype is the remembered choice, not the weapon the
        // hero is holding.
        int cnt = chooseWeaponControl.GetChoosedInFamilies(ref weapons);
        int activeSubtype = ChangeWeaponOnHeroAfterDeactivePausePanel ? choosedSubtype : (int)chooseWeaponControl.CurrentSubTypeWeapon;

        ChooseWeaponData data = new ChooseWeaponData();

        // Sends exactly one entry for each subtype index. If no held weapon has that Info.Type,
        // the entry carries only its SubType, so the panel shows that slot as empty.
        for (int i = 0; i < CountSubTypes; i++)
        {
            data = new ChooseWeaponData();
            data.SubType = (WeaponsSubTypes)i;

            for (int j = 0; j < cnt; j++)
            {
                if (weapons[j].Info.Type == i)
                {
                    data.Set(weapons[j], activeSubtype);
                    break;
                }
            }

            UIPanelInPause.UpdateUIOneWeapon(data);
        }
    }

    /// <summary>
    /// Only pause-panel ChangeData events update a single pause-panel entry; every other event kind
    /// is ignored here.
    /// </summary>
    private void UIPanelInPauseHandler(Args args)
    {
        if (args.IsPausePanel && args.IsChangeWeaponData) UIPanelInPause.UpdateUIOneWeapon(args.Data);
    }

    private void OnChangeWeaponInPause(GlobalWeapon weapon)
    {
        if (weapon == null) return;
        UIPanelInPause.UpdateUIOneWeapon(GetWeaponData(weapon));
    }

    /// <summary>
    /// A null weapon yields data with only SubType NONE set. Otherwise the entry is marked against
    /// the hero's current subtype.
    /// </summary>
    private ChooseWeaponData GetWeaponData(GlobalWeapon weapon)
    {
        ChooseWeaponData data = new ChooseWeaponData();
        if (weapon == null)
        {
            data.SubType = WeaponsSubTypes.NONE;
            return data;
        }

        data.SubType = (WeaponsSubTypes)weapon.Info.Type;

        data.Set(weapon, (int)chooseWeaponControl.CurrentSubTypeWeapon);

        return data;
    }

    /// <summary>
    /// Switches back to the Game state and broadcasts the current weapon's data. Then it applies a
    /// deferred pause-panel choice, but only once, because isChosen is cleared. Start also calls
    /// this method to set the initial state.
    /// </summary>
    private void OnCloseChoosePausePanel()
    {
        innerState = TypeChooseWeaponPanel.Game;
        OnChangeCurrentWeaponData();

        if (ChangeWeaponOnHeroAfterDeactivePausePanel && isChosen)
        {
            isChosen = false;
        chooseWeaponControl.SetCurrentWeapon((WeaponsSubTypes)choosedSubtype);
    }
    }

    /// <summary>
    /// Forwards any data change of a held weapon as a ChangeData event; a null weapon is dropped.
    /// </summary>
    private void OnChangeWeapon(GlobalWeapon weapon)
    {
        if (weapon == null) return;        
        CallChooseEvent(TypeChangeWeapon.ChangeData, GetWeaponData(weapon));
    }
    private void OnChangeCurrentWeaponData()
    {
        GlobalWeapon weapon = chooseWeaponControl.CurrentWeapon; ;
        if(weapon==null) return;
        CallChooseEvent(TypeChangeWeapon.ChangeCurrentData, GetWeaponData(weapon));
    }

    private void OnSwitchCurrentWeapon()
    {
        GlobalWeapon weapon = chooseWeaponControl.CurrentWeapon;  
        if (weapon == null) return;
        CallChooseEvent(TypeChangeWeapon.Switch, GetWeaponData(weapon));
    }

    private int choosedSubtype;
    /// <summary>
    /// Seeds choosedSubtype with the current weapon so that, in deferred mode, the pause panel
    /// opens with the current weapon highlighted.
    /// </summary>
    private void OnActiveChoosePausePanel()
    {
        innerState = TypeChooseWeaponPanel.Pause;
        choosedSubtype = (int)chooseWeaponControl.CurrentSubTypeWeapon;
        UpdatePausePanel();
    }

    protected override void OnAwake()
    {
        InitPriority();
    }

    bool isInit = false;
    bool isChosen = false;
    private void Start()
    {
        // The weapon control must be fetched first: Subscribe, OnCloseChoosePausePanel and
        // OnSwitchCurrentWeapon all use it.
        chooseWeaponControl = MonoSingleton<PlayerController>.I.ControlWeapon;
        ActiveButtonsCallbackInGame(true);
        OnCloseChoosePausePanel();
        isInit = true;
        Subscribe(true);
        OnSwitchCurrentWeapon();
    }

    /// <summary>
    /// In deferred mode it only records the choice; otherwise it switches the hero's weapon
    /// immediately. It then clears the previous button's highlight (skipped when it is the same
    /// subtype) and highlights the new one.
    /// </summary>
    private void OnChooseWeaponInPause(int subtype)
    {
        int precedingSubtype;

        if (ChangeWeaponOnHeroAfterDeactivePausePanel)
        {
            precedingSubtype = choosedSubtype;
            choosedSubtype = subtype;
            isChosen = true;
        }
        else
        {
            precedingSubtype = (int)chooseWeaponControl.CurrentSubTypeWeapon;
            chooseWeaponControl.SetCurrentWeapon((WeaponsSubTypes)subtype);
        }

        if (subtype != precedingSubtype)
            UIPanelInPause.SetChoosedButton(precedingSubtype, false);
        UIPanelInPause.SetChoosedButton(subtype, true);
    }
    private void OnEnable()
    {
        // isInit blocks subscribing before Start has fetched the weapon control.
        if (isInit)
            Subscribe(true);
    }
    private void OnDisable()
    {
        Subscribe(false);
    }
    /// <summary>
    /// Always removes every handler first and re-adds them only when state is true, so repeated
    /// calls never double-subscribe. It returns early if the pause panel is destroyed or the weapon
    /// control is not yet assigned.
    /// </summary>
    private void Subscribe(bool state)
    {
        if (UIPanelInPause.IsDestroy() || chooseWeaponControl == null) return;

        UIPanelInPause.ActiveEvent -= OnActivityChooseWeaponPausePanel;
        UIPanelInPause.ChooseWeapon -= OnChooseWeaponInPause;

        chooseWeaponControl.ChangeWeaponData -= OnChangeWeapon;
        chooseWeaponControl.ChangeCurrentWeapon -= OnSwitchCurrentWeapon;
        chooseWeaponControl.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;

        if (state)
        {
            UIPanelInPause.ActiveEvent += OnActivityChooseWeaponPausePanel;
            UIPanelInPause.ChooseWeapon += OnChooseWeaponInPause;

            chooseWeaponControl.ChangeWeaponData += OnChangeWeapon;
            chooseWeaponControl.ChangeCurrentWeapon += OnSwitchCurrentWeapon;
            chooseWeaponControl.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
        }
    }

    /// <summary>
    /// Uses the same remove-then-add pattern, so calling this twice with true still leaves one
    /// subscription.
    /// </summary>
    public void ActiveButtonsCallbackInGame(bool state)
    {
        UIPanelInGame.ButtonsChooseWeapon.Callback -= OnClickChooseWeaponUI;
        if (state) UIPanelInGame.ButtonsChooseWeapon.Callback += OnClickChooseWeaponUI;
    }
}
