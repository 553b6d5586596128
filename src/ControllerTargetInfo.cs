/*
 * Keeps the aim and health-bar UI in step with the object the player is aiming at. A targeting
 * component pushes a TargetInfo through SetTarget, and the controller checks the target's distance
 * from the player. It then either passes the target to each registered module's Set or clears
 * every module with Delete. Each frame, Update drives the modules while a target is held, and a
 * dirty flag makes the clearing run once when the target is lost or the controller is switched
 * off. Start creates two nested modules: TargetAim toggles the aim mode and flashes an extra
 * marker when the target dies, and TargetHpBar, when enabled, places and fills a health bar above
 * the target's visual bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerTargetInfo : MonoSingleton<ControllerTargetInfo>, IAimTargetDependency, ITargetDependency<TargetInfo>
{
    /// <summary>
    /// When false, Update skips module updates.
    /// </summary>
    [SerializeField]
    private bool active = true;

    public UITargetInfo UI;
    /// <summary>
    /// Display range around the player; CheckDistance compares squared distances, so both values
    /// are squared there.
    /// </summary>
    [SerializeField]
    private float m_MaxDistance = 15f;
    [SerializeField]
    private float m_MaxDistanceFull = 22f;

    /// <summary>
    /// Modules that receive Set, Update and Delete; AddModule keeps each instance in it at most
    /// once.
    /// </summary>
    private List<IAimTargetModule> m_Modules = new List<IAimTargetModule>(10);
    /// <summary>
    /// Read only in TempInit, so changing it after Start neither adds nor removes the health bar.
    /// </summary>
    [SerializeField]
    private bool m_HpBarInit;
    /// <summary>
    /// Passed to TargetHpBar as the share of the bounds' half-height added above their top face;
    /// 0.2 puts the bar 20% of that half-height higher.
    /// </summary>
    [SerializeField]
    private float percentHeightAdditionalAboveBounds = 0.2f;
    private TargetInfo m_TargetInfo;
    /// <summary>
    /// Update sets it on every frame the modules run, so a later frame without a target knows one
    /// Delete is still owed.
    /// </summary>
    private bool m_DirtyIsTarget; // Для корректного удаления или обновления целей

    /// <summary>
    /// Switching off clears the modules and the held target at once and resets the dirty flag, so
    /// Update has nothing left to delete; switching on only sets the flag and waits for the next
    /// SetTarget.
    /// </summary>
    public void Active(bool state)
    {
        if (!state)
        {
            DeleteFromModules();
            m_TargetInfo.Clear();
            m_DirtyIsTarget = false;
        }
        active = state;
    }

    private void TempInit()
    {
        // TargetAim is added first and the health bar second; because the module loops run from
        // the end of the list, the health bar is handled before the aim.
        AddModule(new TargetAim(UI.AimBar));
        if (m_HpBarInit)
            AddModule(new TargetHpBar(UI.InfoBar, percentHeightAdditionalAboveBounds));
    }

    public void AddModule(IAimTargetModule module)
    {
        // A second add of the same instance is ignored.
        if (m_Modules.Contains(module))
            return;
        m_Modules.Add(module);
    }

    public void RemoveModule(IAimTargetModule module)
    {
        m_Modules.Remove(module);
    }

    private void DeleteFromModules() // Очищение информации из модулей
    {
        // The held info is cleared before the modules, so Update's IsTarget check fails until a
        // new target is accepted.
        m_TargetInfo.Clear();

        // Walking from the end means a module removed from the list during its own call does not
        // make the loop skip another one.
        for (int i = m_Modules.Count - 1; i >= 0; i--)
            m_Modules[i].Delete();
    }

    private void SetToModules() // Добавления информации в модули
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
            m_Modules[i].Set(m_TargetInfo);
    }

    private void UpdateModules()
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
            m_Modules[i].Update();
    }

    /// <summary>
    /// UserGetAimTarget calls this on each of its checks, so the same target can arrive many times
    /// in a row.
    /// </summary>
    public void SetTarget(TargetInfo info)
    {
        if (info.Target == null)
        {
            DeleteFromModules();
            return;
        } // если цель ничего не содержит, обычный кейс при отсутведстви цели определённым целевым скриптом

        // A repeated target returns here and skips the distance check.
        if (m_TargetInfo == info)
            return;
        /* Если цель не та же самая, значит переходим на другую
         * и нам нужно проверить, на таком ли мы расстоянии от прицела,
         * чтобы можно было отображать цель
         */
        m_TargetInfo = info;
        // The distance is measured only when a different target arrives.
        bool check = CheckDistance(info.TargetTF.position);
        if (check)
        {
            SetToModules();
        }
        else
        {
            DeleteFromModules();
        }
    }

    /// <summary>
    /// The result is true when the squared distance is below m_MaxDistance squared, false when it
    /// is above m_MaxDistanceFull squared, and true in between, so anything up to m_MaxDistanceFull
    /// passes. With 15 and 22, at 18 units 324 is neither below 225 nor above 484, so the result is
    /// true; at 25 units 625 &gt; 484, so the result is false.
    /// </summary>
    private bool CheckDistance(Vector3 pos)
    {
        bool result = false;
        // Reads the player's position through the PlayerController singleton, which therefore has
        // to be set up before a target arrives.
        float sqrDistance = (pos - MonoSingleton<PlayerController>.I.PlayerTarget.TF.position).sqrMagnitude;
        if (sqrDistance < m_MaxDistance * m_MaxDistance)
            result = true;
        else
        if (sqrDistance > m_MaxDistanceFull * m_MaxDistanceFull)
            result = false;
        else
            result = true;
        return result;
    }

    #region mono
    private void Start()
    {
        TempInit();
    }

    private void Update()
    {
        // A target counts only while the controller is active and the held info reports IsTarget.
        bool check = active && m_TargetInfo.IsTarget;
        if (!check)
        {
            // The dirty flag limits the delete to the one frame on which the target is lost.
            if (m_DirtyIsTarget)
            {
                DeleteFromModules();
                m_TargetInfo.Clear();
                m_DirtyIsTarget = false;
            }
            return;
        }
        m_DirtyIsTarget = true;
        UpdateModules();
    }

    /// <summary>
    /// The modules subscribed to static UnitStaticEvents in their constructors, and those static
    /// events hold the handlers, so the handlers are unhooked here rather than left to the modules'
    /// finalizers.
    /// </summary>
    protected override void Destroy()
    {
        for (int i = m_Modules.Count - 1; i >= 0; i--)
        {
            TargetHpBar hpBar = m_Modules[i] as TargetHpBar;
            if (hpBar != null)
                hpBar.Release();
            TargetAim aim = m_Modules[i] as TargetAim;
            if (aim != null)
                aim.Release();
        }
    }
    #endregion

    /// <summary>
    /// Shows a health bar over the target while it is alive and marked TargetableWithHPBar, and
    /// keeps the fill current through the static ChangeHealth event.
    /// </summary>
    private class TargetHpBar : IAimTargetModule
    {
        private UITargetInfoBar UI;
        private TargetInfo m_TargetInfo;
        private float m_PercentHeightAdditionalAboveBounds;
        /// <summary>
        /// Visual bounds found in Set; when null, a fixed height offset is used instead.
        /// </summary>
        private ITotalBounds m_TotalBounds;

        public TargetHpBar(UITargetInfoBar ui, float percentHeightAdditionalAboveBounds)
        {
            UI = ui;
            m_PercentHeightAdditionalAboveBounds = percentHeightAdditionalAboveBounds;
            // Removing before adding leaves exactly one subscription of this handler.
            UnitStaticEvents.ChangeHealth -= OnChangeHealth;
            UnitStaticEvents.ChangeHealth += OnChangeHealth;
        }

        ~TargetHpBar()
        {
            UnitStaticEvents.ChangeHealth -= OnChangeHealth;
        }

        internal void Release()
        {
            UnitStaticEvents.ChangeHealth -= OnChangeHealth;
        }

        private void OnChangeHealth(object sender, FloatValue args)
        {
            ILifeControl lifeControl = sender as ILifeControl;
            // ChangeHealth is raised for every unit, so only events from the held target's life
            // control reach the bar.
            if (lifeControl == null || !ReferenceEquals(lifeControl, m_TargetInfo.LifeControl))
                return;
            OnChangeHealth(args);
        }

        private void OnChangeHealth(FloatValue info)
        {
            UI.SetHealth(info.Value, info.Max);
        }

        #region IAimTargetModule
        void IAimTargetModule.Delete()
        {
            InnerDelete();
        }

        private void InnerDelete()
        {
            m_TotalBounds = null;
            m_TargetInfo.Clear();
            UI.SetActive(false);
        }

        private void Subscribes()
        {
            // Pushes the current health once when a target is taken, so the bar is filled before
            // any ChangeHealth event arrives.
            ILifeControl lifeControl = m_TargetInfo.LifeControl;
            if (lifeControl != null)
                OnChangeHealth(lifeControl.HealthPoints);
        }

        void IAimTargetModule.Set(TargetInfo info)
        {
            // The same target again only refreshes the position, or hides the bar if both infos
            // have no target.
            if (info.Target == m_TargetInfo.Target)
            {
                if (m_TargetInfo.Target != null)
                    InnerUpdate();
                else
                    InnerDelete();
                return;
            }

            m_TargetInfo = info;
            Subscribes();
            // The search looks first in the target's children and then in its parents.
            m_TotalBounds = info.Target.GetComponentInChildren<ITotalBounds>();
            if (m_TotalBounds == null)
                m_TotalBounds = info.Target.GetComponentInParent<ITotalBounds>();
            InnerUpdate();
        }

        private bool CheckLife
        {
            get
            {
                ILifeControl lifeController = m_TargetInfo.LifeControl;
                // True only when a life control exists and reports Lived.
                return !(lifeController == null || !lifeController.Lived);
            }
        }

        private void InnerUpdate()
        {
            if (CheckLife && m_TargetInfo.Targetable.TargetOptions == TargetableOptions.TargetableWithHPBar)
            {
                Vector3 targetTransform = m_TargetInfo.TargetTF.position;

                // Without bounds, the bar is placed a fixed 2.25 units along TransUtil.V3Up from
                // the pivot.
                if (m_TotalBounds != null)
                {
                    Bounds bounds = m_TotalBounds.VisualBounds;
                    Vector3 extents = bounds.extents;
                    Vector3 size = bounds.size;
                    Vector3 center = bounds.center;
                    // Moving from the center along TransUtil.V3Up by the largest extent reaches or
                    // passes the box's surface, and ClosestPoint clamps the result onto it.
                    Vector3 point = bounds.ClosestPoint(center + Mathf.Max(Mathf.Max(extents.x, extents.y), extents.z) * TransUtil.V3Up);
                    // Only y changes: the surface point is raised by the given fraction of its
                    // height above the center, so with the point at y 2, the center at y 1 and
                    // 0.2, y becomes 2 + 1 × 0.2 = 2.2; x and z stay at the target's pivot.
                    targetTransform.y = (point +  (point-center) * m_PercentHeightAdditionalAboveBounds).y;
                }
                else
                    targetTransform += 2.25f * TransUtil.V3Up;
                UI.SetPosition(targetTransform);
                UI.SetActive(true);
            }
            else
            {
                UI.SetActive(false);
            }
        }

        void IAimTargetModule.Update()
        {
            InnerUpdate();
        }
        #endregion
    }

    /// <summary>
    /// Switches the aim panel into its target mode while the held target is alive, and flashes the
    /// extra marker when that target dies.
    /// </summary>
    private class TargetAim : IAimTargetModule
    {
        private UIAimPanel m_UI;
        private TargetInfo m_TargetInfo;

        public TargetAim(UIAimPanel aim)
        {
            m_UI = aim;
            UnitStaticEvents.Death -= OnDeath;
            UnitStaticEvents.Death += OnDeath;
        }

        ~TargetAim()
        {
            UnitStaticEvents.Death -= OnDeath;
        }

        internal void Release()
        {
            UnitStaticEvents.Death -= OnDeath;
        }

        private void OnDeath(object sender, DeathArgs args)
        {
            ILifeControl lifeControl = sender as ILifeControl;
            // Death is raised for every unit; only the held target's life control triggers the
            // marker.
            if (lifeControl == null || !ReferenceEquals(lifeControl, m_TargetInfo.LifeControl))
                return;
            m_UI.ActiveAdditionalAim();
        }

        #region IAimTargetModule
        void IAimTargetModule.Delete()
        {
            m_TargetInfo.Clear();
            SetAim(false);
        }

        private void SetAim(bool state)
        {
            m_UI.SetAimMode(state);
        }

        void IAimTargetModule.Set(TargetInfo info)
        {
            m_TargetInfo = info;
            // Aim mode needs a life control that reports Lived; a target without one keeps the
            // other crosshair.
            SetAim(m_TargetInfo.LifeControl != null && m_TargetInfo.LifeControl.Lived);
        }

        void IAimTargetModule.Update()
        {
            // Unlike Set, this also checks Target, so aim mode drops once the held target object
            // is gone.
            SetAim(m_TargetInfo.Target != null && m_TargetInfo.LifeControl != null && m_TargetInfo.LifeControl.Lived);
        }
        #endregion
    }
}
