using System;
using UnityEngine;

/// <summary> Абстрактыный класс для работы камеры. Слежка за камерой идёт через него</summary>
public abstract class AbstractCamera : MonoBehaviour, ICameraManageable {

    /// <summary>Не разобрался почему, но через FlagsAttributes проблемы со сборкой. 
    /// Глюки с ToString(int). ¯\_(ツ)_/¯</summary>
    public struct Args {
        /// <summary>Флаг изменения регистрации: 0 - нет изменений, 1 - включено, 2 - выключено</summary>
        public int Registry;
        /// <summary>Флаг изменения состояния: 0 - нет изменений, 1 - включено, 2 - выключено</summary>
        public int State;
        /// <summary>Очистить флаги состояния</summary>
        public void Clear () {
            Registry = 0;
            State = 0;
        }
        /// <summary>Установить флаг регистрации</summary>
        public void SetRegistry (bool state) {
            Registry = state ? 1 : 2;
        }
        /// <summary>Установить флаг состояния</summary>
        public void SetState (bool state) {
            State = state ? 1 : 2;
        }
    }

    /// <summary>Значения Args.Registry</summary>
    public static class RegistryStatus {
        public const int None = 0;
        public const int Registry = 1;
        public const int Unregistry = 2;
    }

    /// <summary>Значения Args.State</summary>
    public static class CameraState {
        public const int None = 0;
        public const int ActiveState = 1;
        public const int DeactivateState = 2;
    }

    /// <summary>Для получения входных данных по состояниям камер</summary>
    protected Args m_Args = new Args ();
    IStation m_Pivot;
    bool m_IsActive;

    public AbstractCamera () {
        m_Pivot = new TransformWrapperToStationing (() => transform);
    }

    /// <summary>Камера, добавляется ссылкой после иницилизации</summary>
    public abstract Camera Camera { get; }

    public static event Action<ICameraManageable, Args> Change;

    /// <summary>События установки по умолчанию, когда уничтожается камера</summary>
    public static void ClearChange () {
        Change = null;
    }
    
    /// <summary>Перед регистрациией доступна дополнительная иницилизация (для объявления ссылок и иницилизации)</summary>
    protected virtual void OnAwake () { }

    /// <summary>По идее вызовется после OnDestroy</summary>
    protected virtual void Destroy () { }
    /// <summary>Вообще верхняя точка камеры. Изначально через рут можно было запихнуть, но ничего не вышло</summary>
    public virtual IStation Pivot { get { return m_Pivot; } }
    /// <summary>Служит условием goto к определённому IState, если это объект</summary>
    public abstract int ID { get; }

    /// <summary>Для включения камеры этим классом. Можно вызывать эвент переключения или сразу здесь</summary>
    public abstract void Active (bool state);
    /// <summary>Вызывается автоматически после включения кадра платформы</summary>
    public bool IsActive { get { return m_IsActive; } }
    /// <summary>Привязка уничтожения и создания к компоненту</summary>
    protected void Awake () {
        CameraSwitcher.RegistryStatic (this);
        OnAwake ();
    }
    /// <summary>Выключить</summary>
    [ContextMenu ("TurnOff")]
    public void TurnOff () {
        m_Args.Clear ();
        m_Args.SetState (false);
        m_IsActive = false;
        Active (false);
        CallChange ();
    }

    private void CallChange () {
        if (Change != null) {
            Change (this, m_Args);
        }
        m_Args.Clear ();
    }

    /// <summary>Включить</summary>
    [ContextMenu ("TurnOn")]
    public void TurnOn () {
        m_Args.Clear ();
        m_Args.SetState (true);
        m_IsActive = true;
        Active (true);
        CallChange ();
    }
    /// <summary>Привязка уничтожения и создания к компоненту</summary>
    protected void OnDestroy () {
        m_Args.Clear ();
        m_Args.SetRegistry (false);
        CallChange ();
        Destroy ();
    }
}
