/*
 * Turns renderers on and off by comparing the squared distance between each RenderData's position
 * and a target against that entry's CurSqrDist. It re-checks only after the target has moved more
 * than maxDistOptimise. Two sets are handled: objs, a serialized array whose StaticPosition is
 * never refreshed here and is walked ten at a time, and a static list that RenderOnDistance
 * components join and leave through Register. Non-static entries in that list re-read their
 * Transform position on each pass. ChangeDistance rescales every entry's CurSqrDist from its
 * SqrDistance and forces an immediate re-check.
 */
namespace OptimizeOnDistance
{
    using UnityEngine;
    using System.Collections.Generic;
    using System;


    public class DisableRenderOnDistance : MonoSingleton<DisableRenderOnDistance>
    {
        /// <summary>
        /// Shared by every instance and filled by RenderOnDistance.Register. Destroy clears it.
        /// </summary>
        static private List<RenderData> listRegisters = new List<RenderData>(200);   
        /// <summary>
        /// Read by both loops that compute CurSqrDist, so it is set before
        /// InitDistanceEarlyRegisters runs.
        /// </summary>
        private int changeDistanceState; // 0 - Normal, 1 - Multiplier renderDistance, 2 - Fixed distance
        [HideInInspector]
        [SerializeField]
        private RenderData[] objs;
        /// <summary>
        /// Last index left for the tail loop once the ten-per-pass loop is done, equal to Length %
        /// 10 minus 1. For example, 23 entries give 2.
        /// </summary>
        private int remainsObjs;
        /// <summary>
        /// Starting index for the unrolled loop, which is the last element of objs. It is -1 when
        /// objs is empty, and UpdateRegisterEarly then does nothing.
        /// </summary>
        private int beginIndex;
    
        private Transform m_Target;
        /// <summary>
        /// An explicitly assigned Transform wins. While it is null, the getter falls back to
        /// Player.CurrentObjectPlayerControl.
        /// </summary>
        public Transform Target
        {
            get
            {
                return m_Target == null ? Player.CurrentObjectPlayerControl : m_Target;
            }
            set
            {
                m_Target = value;
            }
        }
        /// <summary>
        /// Falls back to Player.Info.TF.position when Target resolves to null.
        /// </summary>
        private Vector3 TargetPos
        {
            get
            {
                Transform target = Target;
                return target == null ? Player.Info.TF.position : target.position;
            }
        }
        private float multiplier = 1f;
        private Vector3 targetPos;
        private RenderData currentRod;
        /// <summary>
        /// Movement threshold. With 3, the target must travel more than 3 units (compared as 9 in
        /// squared form) before any renderer is re-evaluated.
        /// </summary>
        [SerializeField]
        private float maxDistOptimise = 3f;
        /// <summary>
        /// Mode 0 restores each entry's own SqrDistance, mode 1 multiplies it by the square of
        /// _multiplier, and any other mode sets every CurSqrDist to that square. For example, mode
        /// 1 with 2 and SqrDistance 10000 (100 m) gives 40000, which is 200 m, because squaring
        /// keeps the multiplier in distance units.
        /// </summary>
        public void ChangeDistance(int state, float _multiplier = 1f) 
        {
            if (state == 1) // Меняем растояние для отображения
            {
                // A non-positive multiplier in mode 1 falls back to 1, leaving distances
                // unchanged.
                if (_multiplier <= 0f)
                {
                    multiplier = 1f;
                }
                else
                {
                    multiplier = _multiplier * _multiplier;
                }
            }
            else if (state == 2)
            {
                multiplier = _multiplier * _multiplier; 
                if (multiplier < 0f)
                {
                    multiplier = float.MaxValue;
                }
            }
            else // 0... По умалчанию
            {
                multiplier = 1f;
            }
            changeDistanceState = state;

            // Both the serialized array and the registered list receive the new CurSqrDist, so the
            // two sets stay consistent.
            InitDistanceEarlyRegisters();
            for (int i = listRegisters.Count - 1; i >= 0; i--)
            {
                currentRod = listRegisters[i];
                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance : changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier; // Если не нужно менять, то будет оставаться как есть
            }
            // An infinite last position makes the movement test in Update pass. The direct Update
            // call then re-evaluates every renderer now instead of waiting for the target to move.
            lastTargetPos.x = float.PositiveInfinity;
            Update();
        }
        private void InitDistanceEarlyRegisters()
        {
            for (int i = objs.Length - 1; i >= 0; i--)
            {
                currentRod = objs[i];
                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance : changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier; // Если не нужно менять, то будет оставаться как есть
            }
        }
        /// <summary>
        /// Adding does not check for duplicates, so a RenderData registered twice is held twice.
        /// Removing takes out one occurrence and ignores entries that are not in the list.
        /// </summary>
        public static void Register(RenderData rData, bool state)
        {
            if (rData == null)
            {
                return;
            }
            if (state)
            {
                listRegisters.Add(rData);
            }
            else
            {
                int index = listRegisters.IndexOf(rData);
                if (index != -1)
                {
                    listRegisters.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// Precomputes the loop bounds that UpdateRegisterEarly relies on and applies the current
        /// distance mode to objs.
        /// </summary>
        void Start()
        {
            // For example, 23 entries give minusCount 2, remainsObjs 2 and beginIndex 22. With 7
            // entries, remainsObjs is 6 and only the tail loop runs.
            int minusCount = objs.Length / 10;
            remainsObjs = objs.Length - minusCount * 10 - 1;
            beginIndex = objs.Length - 1;

            InitDistanceEarlyRegisters();
        }

        /// <summary>
        /// Empties the static registration list when this instance is destroyed.
        /// </summary>
        protected override void Destroy()
        {
            listRegisters.Clear();
        }

        Vector3 lastTargetPos;
        /// <summary>
        /// Target coordinates cached in fields for the current pass; both update loops read them.
        /// </summary>
        float x, y, z;
        void Update()
        {
            targetPos = TargetPos;
            x = targetPos.x;
            y = targetPos.y;
            z = targetPos.z;
            // Squared distance from the position used at the last full pass. At or below
            // maxDistOptimise squared, the whole pass is skipped.
            if ((lastTargetPos.x - x) * (lastTargetPos.x - x) + (lastTargetPos.y - y) * (lastTargetPos.y - y) + (lastTargetPos.z - z) * (lastTargetPos.z - z) <= maxDistOptimise * maxDistOptimise) // Цель сместилась недостаточно далеко
            {
                return;
            }
            // Stored before re-evaluating so the next frame measures movement from this point.
            lastTargetPos.x = x;
            lastTargetPos.y = y;
            lastTargetPos.z = z;

            UpdateRegisterEarly();
            UpdateRegisterRealTime();
        }

        /// <summary>
        /// Non-static entries copy their Transform position into StaticPosition first, so the test
        /// uses their current position. Static entries keep the position captured at setup.
        /// </summary>
        private void UpdateRegisterRealTime()
        {
            for (int i = listRegisters.Count - 1; i >= 0; i--)
            {
                currentRod = listRegisters[i];

                if (!currentRod.IsStatic)
                {
                    currentRod.StaticPosition = currentRod.tf.position;
                }
                // A point exactly at CurSqrDist still counts as inside and stays visible.
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    // isRenderer mirrors the last state set here, so renderers are touched only
                    // when the state actually flips.
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.enabled = false; // Отключаем отрисовку
                    }
                }
                else if(currentRod.isRenderer == 0)
                {
                    currentRod.isRenderer = 1;
                    currentRod.enabled = true;
                }
            }
        }
        /// <summary>
        /// Entries in objs are never refreshed from a Transform here, so their StaticPosition must
        /// already be correct.
        /// </summary>
        private void UpdateRegisterEarly()
        {
            if (beginIndex == -1)
            {
                return;
            }
            int i = beginIndex;
            // With fewer than ten entries, remainsObjs equals beginIndex, the unrolled part is
            // skipped and the tail loop covers everything.
            if (objs.Length >= 10)
            {// Развёрнутый цикл, по 10 объектов за итерацию
                // Each pass handles exactly ten entries. Because beginIndex minus remainsObjs is a
                // multiple of ten, i lands on remainsObjs when the loop ends. For example, 23
                // entries are covered by passes over 22..13 and 12..3, leaving 2..0.
                while (i > remainsObjs)
                {
                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }

                    currentRod = objs[i--];
                    if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                    {
                        if (currentRod.isRenderer == 1)
                        {
                            currentRod.isRenderer = 0;
                            currentRod.enabled = false;
                        }
                    }
                    else if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.enabled = true;
                    }
                }
            }
            // Tail loop for the remaining Length % 10 entries, from remainsObjs down to 0. It
            // writes the differences as target minus position, which squares to the same value.
            i = remainsObjs;
            while (i >= 0)
            {
                currentRod = objs[i--];
                if ((x - currentRod.StaticPosition.x) * (x - currentRod.StaticPosition.x) + (y - currentRod.StaticPosition.y) * (y - currentRod.StaticPosition.y) + (z - currentRod.StaticPosition.z) * (z - currentRod.StaticPosition.z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.enabled = false;
                        currentRod.isRenderer = 0;
                    }
                }
                else if (currentRod.isRenderer == 0)
                {
                    currentRod.enabled = true;
                    currentRod.isRenderer = 1;
                }
            }
        }
    }

    /// <summary>
    /// Per-object record filled by RenderOnDistance and read by DisableRenderOnDistance, which
    /// compares its positions with CurSqrDist and flips enabled.
    /// </summary>
    [Serializable]
    public class RenderData // Класс с информацией объекта, для просчёта его стостояния
    {
        public Renderer Renderer; // Основной рэндерер
        public GameObject GO; // Игровой объект

        public bool AdditionalRendersFromChilds; // Подключать рэндереры с дочерних объектов?
        public bool IgnoreAdditional = true; // Игнорировать дополнительные?
        [HideInInspector]
        public Renderer[] AdditionalRenderers; // Дополнительные рэндереры
        public byte isRenderer; // 1 - отрисовка включена, 0 - выключена

        public Vector3  StaticPosition; // Позиция объекта, для проверки на расстоянии
        public float    SqrDistance; // Квадрат дистанции отрисовки (от -1 до 2`000`000, при значении <= 0 рэндерер выключен)
        public bool     IsStatic; // Значление, на определение, что этот объект будет находиться в статичном положении
        [NonSerialized]
        public Transform tf; // Transform нестатичного объекта
        /// <summary>
        /// ChangeDistance overwrites this value, while SqrDistance stays as the base it is
        /// recomputed from.
        /// </summary>
        public float CurSqrDist; // Текущий квадрат дистанции, может изменяться от внешних факторов

        /// <summary>
        /// A null or empty array sets IgnoreAdditional, so enabled touches only the main renderer.
        /// Otherwise the renderers are copied into a new array, so later changes to the caller's
        /// array are not seen.
        /// </summary>
        public void SetAdditionalRenderers(Renderer[] rends)
        {
            IgnoreAdditional = rends == null || rends.Length == 0;
            if (!IgnoreAdditional)
            {
                AdditionalRenderers = new Renderer[rends.Length];
                Array.Copy(rends, AdditionalRenderers, rends.Length);
            }
        }

        /// <summary>
        /// The getter reports only the main renderer. The setter applies the value to the main
        /// renderer and, unless IgnoreAdditional is set, to every additional renderer.
        /// </summary>
        public bool enabled // Включает или выключает основной и дополнительные рэндереры
        {
            get
            {
                return Renderer.enabled;
            }
            set
            {
                Renderer.enabled = value;
                if (IgnoreAdditional)
                {
                    return;
                }
                for (int i = 0; i < AdditionalRenderers.Length; i++)
                {
                    AdditionalRenderers[i].enabled = value;
                }
            }
        }
    }
}
