/*
 * The game's audio service. Everything is static, so any script calls it without a reference;
 * the component (required by AudioSettings) only carries the inspector presets for sounds played
 * at a point. Three kinds of sources are tracked, each as an AudioSourceData with its own ID:
 * - registered: a source of another object (a car engine, a siren). It lives as long as its owner
 *   and stays until UnRegisterSource;
 * - free: a source made and owned here, handed out by RegisterFreeSource (city ambience, dialog
 *   voice). It stays until UnRegisterSource, which takes it back into the pool;
 * - one-shot: PlaySoundAtPosition puts a pooled source at a point and plays a clip once;
 *   ManualUpdate takes it back when the clip ends.
 * Pause(true) pauses the listener: every source that was not registered as unscaled waits, and
 * the unscaled ones (ignoreListenerPause) go on. DeepPause(true) (focus lost, an ad on screen)
 * pauses every tracked source, unscaled ones too. SoundVolume is the listener volume. The game
 * has no music source, so MusicVolume is only kept and reported. Both raise Change when they move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoSingleton<AudioController>
{
    /// <summary>
    /// Идентификатор «нет источника»
    /// </summary>
    public const int NULL_ID = -1;

    /// <summary>
    /// Запас к длине клипа для разового звука, сек
    /// </summary>
    private const float LifeTimeReserve = 0.1f;

    [Header("Presets of PlaySoundAtPosition, by index (empty: the built-in ones)")]
    [SerializeField]
    private AudioData[] m_Settings = null;

    private static float m_SoundVolume = 1f;
    private static float m_MusicVolume = 1f;
    private static bool m_Pause;
    private static bool m_DeepPause;
    private static int m_LastID;

    private static readonly List<AudioSourceData> m_Sources = new List<AudioSourceData>(32);
    private static readonly List<AudioSource> m_DeepPaused = new List<AudioSource>(32);
    private static readonly AudioSourceInfo m_PlayInfo = new AudioSourceInfo();
    private static ObjectsPool<AudioSourceData> m_Pool;
    private static Transform m_Root;

    /// <summary>
    /// Встроенные настройки разовых звуков:
    /// 0 — звук в точке; 1 — удар, слышен дальше; 2 — 2D звук; 3 — 2D звук и на паузе;
    /// 4 — голос поверх паузы (макро-диалоги).
    /// </summary>
    private static readonly AudioData[] m_DefaultSettings = new AudioData[]
    {
        new AudioData { SpatialBlend = 1f, MinDistance = 5f, MaxDistance = 60f, RolloffMode = AudioRolloffMode.Linear },
        new AudioData { SpatialBlend = 1f, MinDistance = 3f, MaxDistance = 80f, RolloffMode = AudioRolloffMode.Linear },
        new AudioData { SpatialBlend = 0f },
        new AudioData { SpatialBlend = 0f, UnscaleTime = true },
        new AudioData { SpatialBlend = 0f, UnscaleTime = true, Priority = 0 },
    };

    /// <summary>
    /// Громкость или музыка изменились
    /// </summary>
    public static event Action Change;

    #region Volume

    /// <summary>
    /// Громкость звуков (0..1)
    /// </summary>
    public static float SoundVolume
    {
        get { return m_SoundVolume; }
        set
        {
            if (InnerSetSound(value))
                CallChange();
        }
    }

    /// <summary>
    /// Громкость музыки (0..1)
    /// </summary>
    public static float MusicVolume
    {
        get { return m_MusicVolume; }
        set
        {
            if (InnerSetMusic(value))
                CallChange();
        }
    }

    /// <summary>
    /// Задает обе громкости; Change вызывается один раз, если что-то изменилось
    /// </summary>
    public static void SetVolume(float music, float sound)
    {
        bool changed = InnerSetMusic(music);
        changed |= InnerSetSound(sound);
        if (changed)
            CallChange();
    }

    private static bool InnerSetSound(float value)
    {
        value = Mathf.Clamp01(value);
        // The listener gets the value even when it did not change, in case a new scene reset it.
        AudioListener.volume = value;
        if (Math.Abs(value - m_SoundVolume) < 0.0001f) return false;
        m_SoundVolume = value;
        return true;
    }

    private static bool InnerSetMusic(float value)
    {
        value = Mathf.Clamp01(value);
        if (Math.Abs(value - m_MusicVolume) < 0.0001f) return false;
        m_MusicVolume = value;
        return true;
    }

    private static void CallChange()
    {
        var call = Change;
        if (call != null) call();
    }

    #endregion

    #region Pause

    /// <summary>
    /// Игра на паузе (обычной или глубокой)
    /// </summary>
    public static bool IsPause { get { return m_Pause || m_DeepPause; } }

    /// <summary>
    /// Пауза игры: ждут все источники, кроме зарегистрированных без масштаба времени
    /// </summary>
    public static void Pause(bool state)
    {
        m_Pause = state;
        AudioListener.pause = m_Pause || m_DeepPause;
    }

    /// <summary>
    /// Глубокая пауза (потеря фокуса, реклама): ждут все источники
    /// </summary>
    public static void DeepPause(bool state)
    {
        if (m_DeepPause == state) return;
        m_DeepPause = state;
        AudioListener.pause = m_Pause || m_DeepPause;

        if (state)
        {
            for (int i = m_Sources.Count - 1; i >= 0; i--)
            {
                DeepPauseSource(m_Sources[i].AS);
            }
        }
        else
        {
            for (int i = 0; i < m_DeepPaused.Count; i++)
            {
                if (m_DeepPaused[i] != null)
                    m_DeepPaused[i].UnPause();
            }
            m_DeepPaused.Clear();
        }
    }

    /// <summary>
    /// Source that is not playing now but only waits for the pause to end: true during a deep
    /// pause, and during a game pause for a source that does not ignore it.
    /// </summary>
    public static bool CheckPause(bool ignoreListenerPause)
    {
        return m_DeepPause || (m_Pause && !ignoreListenerPause);
    }

    private static void DeepPauseSource(AudioSource source)
    {
        if (source == null || !source.isPlaying) return;
        source.Pause();
        m_DeepPaused.Add(source);
    }

    private static void ReleaseDeepPause(AudioSource source)
    {
        int index = m_DeepPaused.IndexOf(source);
        if (index < 0) return;
        m_DeepPaused.RemoveAt(index);
        if (source != null)
            source.UnPause();
    }

    #endregion

    #region Update

    /// <summary>
    /// Раз в кадр: убирает источники уничтоженных объектов и возвращает в пул отзвучавшие разовые
    /// звуки. Разовый звук считает время с масштабом или без, как задано его настройками.
    /// </summary>
    public static void ManualUpdate(float dt, float unscaledDt)
    {
        AudioSourceData data;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            data = m_Sources[i];
            if (data.AS == null)
            {
                // The owner was destroyed together with its source.
                m_Sources.RemoveAt(i);
                continue;
            }
            if (data.UnLimit)
                continue;

            bool waits = CheckPause(data.UnscaleTime);
            if (!waits)
                data.CurLifeTime += data.UnscaleTime ? unscaledDt : dt;

            if (data.CurLifeTime >= data.LifeTime || (!waits && !data.AS.isPlaying))
            {
                m_Sources.RemoveAt(i);
                ReturnToPool(data);
            }
        }
    }

    #endregion

    #region Register

    /// <summary>
    /// Регистрирует чужой источник. unscale — звучит и на паузе игры.
    /// Повторная регистрация того же источника возвращает прежний ID.
    /// </summary>
    public static int RegisterSource(AudioSource source, bool unscale = false)
    {
        if (source == null) return NULL_ID;

        source.ignoreListenerPause = unscale;

        AudioSourceData data = FindBySource(source);
        if (data != null)
        {
            data.UnscaleTime = unscale;
            return data.ID;
        }

        data = new AudioSourceData
        {
            AS = source,
            GO = source.gameObject,
            TF = source.transform,
            pool = null,
            IsPool = false,
            UnLimit = true,
            UnscaleTime = unscale,
            ID = NextID()
        };
        m_Sources.Add(data);

        if (m_DeepPause)
            DeepPauseSource(source);

        return data.ID;
    }

    /// <summary>
    /// Выдает собственный свободный 2D источник (без клипа, не играет) до UnRegisterSource.
    /// unscale — звучит и на паузе игры.
    /// </summary>
    public static int RegisterFreeSource(out AudioSource source, bool unscale)
    {
        AudioSourceData data = TakeFromPool();
        if (data == null)
        {
            source = null;
            return NULL_ID;
        }

        data.AS.spatialBlend = 0f;
        data.AS.ignoreListenerPause = unscale;
        data.UnscaleTime = unscale;
        data.UnLimit = true;
        data.LifeTime = 0f;
        data.CurLifeTime = 0f;
        data.ID = NextID();
        m_Sources.Add(data);

        source = data.AS;
        return data.ID;
    }

    /// <summary>
    /// Снимает источник с учета; собственный источник останавливается и уходит в пул
    /// </summary>
    public static void UnRegisterSource(AudioSource source)
    {
        if (ReferenceEquals(source, null)) return;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(m_Sources[i].AS, source))
            {
                Release(i);
                return;
            }
        }
    }

    /// <summary>
    /// Снимает источник с учета по ID и сбрасывает id в NULL_ID
    /// </summary>
    public static void UnRegisterSource(ref int id)
    {
        if (id == NULL_ID) return;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (m_Sources[i].ID == id)
            {
                Release(i);
                break;
            }
        }
        id = NULL_ID;
    }

    #endregion

    #region Play

    /// <summary>
    /// Проигрывает клип один раз в точке pos. settings — номер набора настроек (см. m_Settings),
    /// volume — громкость. Возвращает ID звука для IsPlaying; NULL_ID без клипа.
    /// </summary>
    public static int PlaySoundAtPosition(AudioClip clip, Vector3 pos, int settings = 0, float volume = 1f)
    {
        if (clip == null) return NULL_ID;

        m_PlayInfo.Clip = clip;
        m_PlayInfo.Pos = pos;
        m_PlayInfo.SettingsSource = GetSettings(settings);
        int id = InnerPlay(m_PlayInfo, volume);
        m_PlayInfo.Clip = null;
        return id;
    }

    /// <summary>
    /// Звук с этим ID еще звучит (или ждет конца паузы)
    /// </summary>
    public static bool IsPlaying(int id)
    {
        if (id == NULL_ID) return false;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            var data = m_Sources[i];
            if (data.ID == id)
                return data.AS != null && (data.AS.isPlaying || CheckPause(data.AS.ignoreListenerPause));
        }
        return false;
    }

    private static int InnerPlay(AudioSourceInfo info, float volume)
    {
        AudioSourceData data = TakeFromPool();
        if (data == null) return NULL_ID;

        AudioData settings = info.SettingsSource;
        AudioSource source = data.AS;

        data.TF.position = info.Pos;
        source.clip = info.Clip;
        source.volume = settings.Volume * volume;
        source.pitch = settings.Pitch;
        source.spatialBlend = settings.SpatialBlend;
        source.minDistance = settings.MinDistance;
        source.maxDistance = settings.MaxDistance;
        source.rolloffMode = settings.RolloffMode;
        source.priority = settings.Priority;
        source.ignoreListenerPause = settings.UnscaleTime;

        float pitch = Mathf.Abs(settings.Pitch);
        data.UnscaleTime = settings.UnscaleTime;
        data.UnLimit = false;
        data.CurLifeTime = 0f;
        data.LifeTime = (pitch > 0.01f ? info.Clip.length / pitch : info.Clip.length) + LifeTimeReserve;
        data.ID = NextID();
        m_Sources.Add(data);

        source.Play();
        if (m_DeepPause)
            DeepPauseSource(source);

        return data.ID;
    }

    private static AudioData GetSettings(int index)
    {
        AudioData[] settings = Can && I.m_Settings != null && I.m_Settings.Length > 0 ? I.m_Settings : m_DefaultSettings;
        // An unknown index falls back to the first preset.
        if (index < 0 || index >= settings.Length || settings[index] == null)
            index = 0;
        return settings[index] ?? m_DefaultSettings[0];
    }

    #endregion

    #region Pool

    private static int NextID()
    {
        m_LastID++;
        if (m_LastID == NULL_ID || m_LastID == int.MaxValue) m_LastID = 1;
        return m_LastID;
    }

    private static AudioSourceData FindBySource(AudioSource source)
    {
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (ReferenceEquals(m_Sources[i].AS, source))
                return m_Sources[i];
        }
        return null;
    }

    private static void Release(int index)
    {
        AudioSourceData data = m_Sources[index];
        m_Sources.RemoveAt(index);
        ReleaseDeepPause(data.AS);
        if (data.IsPool)
            ReturnToPool(data);
    }

    /// <summary>
    /// Пул живет под отдельным корнем, который переживает смену сцены
    /// </summary>
    private static Transform Root
    {
        get
        {
            if (m_Root == null)
            {
                var go = new GameObject("AudioController_Sources");
                DontDestroyOnLoad(go);
                m_Root = go.transform;
                // Pooled objects of an earlier root are gone with it.
                if (m_Pool != null) m_Pool.Clear();
            }
            return m_Root;
        }
    }

    private static AudioSourceData TakeFromPool()
    {
        Transform root = Root;
        if (m_Pool == null)
            m_Pool = new ObjectsPool<AudioSourceData>(CreateSourceData, 16);

        AudioSourceData data;
        // Entries whose object was destroyed (a reset world) are dropped.
        while (m_Pool.TryGet(out data))
        {
            if (data != null && data.AS != null)
            {
                if (data.TF.parent != root) data.TF.SetParent(root, false);
                ResetSource(data.AS);
                data.GO.SetActive(true);
                return data;
            }
        }
        return null;
    }

    private static bool CreateSourceData(out AudioSourceData data)
    {
        var go = new GameObject("AudioSource");
        go.transform.SetParent(Root, false);
        var source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        data = new AudioSourceData
        {
            GO = go,
            TF = go.transform,
            AS = source,
            pool = m_Pool,
            IsPool = true,
            ID = NULL_ID
        };
        return true;
    }

    private static void ResetSource(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.volume = 1f;
        source.pitch = 1f;
        source.loop = false;
        source.mute = false;
        source.spatialBlend = 0f;
        source.minDistance = 1f;
        source.maxDistance = 500f;
        source.rolloffMode = AudioRolloffMode.Logarithmic;
        source.priority = 128;
        source.playOnAwake = false;
        source.ignoreListenerPause = false;
    }

    private static void ReturnToPool(AudioSourceData data)
    {
        data.ID = NULL_ID;
        if (data.AS == null) return;
        data.AS.Stop();
        data.AS.clip = null;
        data.GO.SetActive(false);
        if (data.pool != null)
            data.pool.Return(data);
    }

    #endregion
}
