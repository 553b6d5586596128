/*
 * Builds a per-object RenderData from inspector values and hands it to DisableRenderOnDistance for
 * distance checks. On Start it collects the main renderer from GetRender, optional child
 * renderers, the position and a static flag. The flag is forced off when a Rigidbody sits on the
 * object or a parent. It also sets the squared render distance, clamped to a fixed range. The data
 * is registered for checks and unregistered in OnDestroy, and RenderOnDistance2 takes its main
 * renderer from children instead.
 */
namespace OptimizeOnDistance
{
    using UnityEngine;
    using System;

    public class RenderOnDistance : MonoBehaviour
    {
        /// <summary>
        /// Squared bounds used by the clamp in GetRenderData. The maximum is about 1414 m, and the
        /// default of 10000 is 100 m.
        /// </summary>
        public const float MaxRenderSqrDistance = 2000000f;
        public const float MinRenderSqrDistance = -1f;
        public const float DefaultRenderSqrDistance = 10000f; // 100 м

        [HeaderAttribute("Тыкни правой кнопкой, есть функция измнения в общем скрипте")]
        public bool DontRegister;
        public bool AdditionalRendersFromChilds;
        [NonSerialized]
        public RenderData data;
        [Tooltip("Если на объекте или его наследниках есть Rigidbody, то Static будет false")]
        public bool IsStatic = true;
        /// <summary>
        /// Render distance in units, squared and clamped in GetRenderData, so 100 becomes 10000.
        /// </summary>
        public float Dist = 100f;

        #region Editor
        [ContextMenu("GetRenderersFromChilds")]
        private void GetRenderers()
        {
            if (data != null)
            {
                // The search includes this object and inactive children. When no main renderer is
                // set yet, the first renderer found becomes the main one and the rest become
                // additional.
                System.Collections.Generic.List<Renderer> rs = new System.Collections.Generic.List<Renderer>(GetComponentsInChildren<Renderer>(true));
                if (rs.Count == 0)
                {
                    return;
                }
                if (data.Renderer == null)
                {
                    data.Renderer = rs[0];
                    rs.RemoveAt(0);
                }
                data.SetAdditionalRenderers(rs.ToArray());
            }
            else
            {
                Debug.LogError("Data is null");
            }
        }

        [ContextMenu("ClearAllChilds")]
        private void ClearAllChilds()
        {
            Renderer[] array = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < array.Length; i++)
            {
                // Removes the RenderOnDistance components under every renderer, including this
                // one: Destroy in play mode, DestroyImmediate in the editor.
                RenderOnDistance[] sm = array[i].gameObject.GetComponentsInChildren<RenderOnDistance>(true);
                for (int j = 0; j < sm.Length; j++)
                {
                    if (Application.isPlaying)
                    {
                        Destroy(sm[j]);
                    }
                    else
                    {
                        DestroyImmediate(sm[j]);
                    }
                }
            }
        }

        public void CopyFromData(RenderData _data)
        {
            // A negative SqrDistance, such as the minimum of -1, is skipped so Math.Sqrt never
            // yields NaN, and Dist keeps its old value.
            if (_data.SqrDistance >= 0f)
            {
                Dist = (float)Math.Sqrt(_data.SqrDistance);
            }
            AdditionalRendersFromChilds = _data.AdditionalRendersFromChilds;
            IsStatic = _data.IsStatic;
        }

        #endregion

        public void Clone(RenderOnDistance _data)
        {
            Dist = _data.Dist;
            AdditionalRendersFromChilds = _data.AdditionalRendersFromChilds;
            IsStatic = _data.IsStatic;
        }

        [HideInInspector]
        [SerializeField]
        private Rigidbody m_RB;
        /// <summary>
        /// Looks for a Rigidbody on this object and then on its parents, caching the result. A
        /// found body forces IsStatic to false, so the position is re-read on each check.
        /// </summary>
        private void GetStatic()
        {
            if(m_RB == null)
            {
                m_RB = this.GetComponent<Rigidbody>();
                if(m_RB == null)
                {
                    m_RB = this.GetComponentInParent<Rigidbody>();
                }
            }

            if(IsStatic && m_RB != null)
            {
                IsStatic = false; // Объекты, которые будут перемещаться от физики, не считаются статическими
            }
        }
        [ExecuteInEditMode]
        void Awake()
        {
            GetStatic();
        }
        void Start()
        {
            Init();
        }
        private void Init() // Универсальная функция Инита
        {
            if (!DontRegister)
            {
                Destroy(this);
                return;
            }
            // GetRenderData returns null and removes this component when no renderer is found.
            data = GetRenderData(); // Получаем данные объекта для его настройки
            if (data == null)
            {
                Destroy(this);
                return;
            }
            if (!IsStatic)
            {
                // Only moving objects carry a Transform; static ones are checked against the
                // position captured once.
                data.tf = transform;
            }
            DisableRenderOnDistance.Register(data, true); // Регистрируем объект, для дальнейшей работы
        }
        private void OnDestroy()
        {
            // data is still null if Init returned early, and Register ignores null.
            DisableRenderOnDistance.Register(data, false);
        }
        public virtual Renderer GetRender()
        {
            return GetComponent<Renderer>();
        }
        public RenderData GetRenderData() // Создаём RenderData, чтобы вернуть значения для дальнейшей работы скрипта
        {
            if (data == null)
            {
                data = new RenderData();
            }
            data.GO = gameObject;
            data.Renderer = GetRender(); // Получаем рэндерер
            if (AdditionalRendersFromChilds)
            {
                GetRenderers(); // Получаем дополнительные рэндереры с дочерних объектов
            }
            if (!data.Renderer)
            {
                if(data.GO != null)
                {
                    Debug.LogError("Destroy=" + data.GO);
                }
                if (Application.isPlaying)
                {
                    Destroy(this); // Разрушаем
                }
                else
                {
                    DestroyImmediate(this);
                }
                return null; // Выходим, так как у нас нет рэндерера
            }
            data.StaticPosition = transform.position; // Позиция
            GetStatic();
            data.IsStatic = IsStatic; // Статика или нет
            data.AdditionalRendersFromChilds = AdditionalRendersFromChilds; // Дополнительные рэндереры или нет
            // Dist 100 gives 10000, while Dist 2000 gives 4000000, which is clamped to 2000000. A
            // Dist of 0 gives 0, so the renderer starts off.
            data.SqrDistance = Mathf.Clamp(Dist * Dist, MinRenderSqrDistance, MaxRenderSqrDistance);// Размер видимости... clamp - чтобы число не выходило за рамки MinRenderSqrDistance и MaxRenderSqrDistance
            data.CurSqrDist = data.SqrDistance; // Текущая дистанция отрисовки
            data.enabled = data.SqrDistance > 0f; // Включаем или выключаем отрисовку по дистанции
            // isRenderer is set to match the initial state, so the first distance pass toggles
            // renderers only on a real change.
            data.isRenderer = (byte)(data.SqrDistance > 0f ? 1 : 0);
            return data;
        }
    }


    public class RenderOnDistance2 : RenderOnDistance
    {

        public override Renderer GetRender()
        {
            // Searches this object first, then its children, including inactive ones.
            return GetComponentInChildren<Renderer>(true);
        }
    }
}
