/*
 * Plays an NPC's voice clips on a single AudioSource. It picks clips from NPC_HumanSoundsData by
 * gender, voice and sound type. Each request has a priority group, and a lower number wins. A new
 * sound may interrupt the one playing only if its group number is not higher. Once the ILife
 * reports the character dead, only death sounds are accepted. soundCounter counts every started
 * clip, so coroutines that wake later can tell whether another sound replaced theirs. Fear and
 * hurt sounds are rate-limited by timed flags, and fear sounds also start after a random delay.
 */
using UnityEngine;
using System.Collections;

public class CharacterSoundControl : MonoBehaviour
{
    private AudioSource npc_audioSource = null;
    private AudioClip npc_PlayAudioClip = null;
    private ILife life = null;

    [SerializeField]
    private NPC_AI_MGender gender;
    [SerializeField]
    private NPC_AI_MVoiceSelector voice;

    /// <summary>
    /// Lower values mean higher priority; CheckSoundPriority compares the numeric values directly.
    /// </summary>
    private enum NPC_HumanSoundPriorityGroups
    {
        Death,      //0   не нуждается в проверке
        Fear,       //1   задержка при выполнении
        Hurt,       //2   не нуждается в проверке
        Target,     //3   не нуждается в проверке 
        Push,       //4   не нуждается в проверке
        Talking     //5   не обязательное
    }

    /// <summary>
    /// Shared cached yield instructions: a 5 s fear cooldown and a 3 s hurt cooldown.
    /// </summary>
    private static readonly WaitForSeconds limitFear = new WaitForSeconds(5.0f);
    private static readonly WaitForSeconds limitHurt = new WaitForSeconds(3.0f);
    private NPC_HumanSoundPriorityGroups npc_HumanSoundPriorityGroups;
    /// <summary>
    /// Incremented by every PlaySound; coroutines capture it to detect that a newer sound has
    /// started in the meantime.
    /// </summary>
    private int soundCounter = 0;
    private bool soundNowPlaying = false;
    /// <summary>
    /// Priority of the clip now playing; holds CharacterConstSounds.countNames while idle.
    /// </summary>
    private int currentPrioritySound;
    /// <summary>
    /// Priority of the request being handled; it must be set before CheckSoundPriority and
    /// PlaySound read it.
    /// </summary>
    private int newPrioritySound;
    /// <summary>
    /// These flags stay true while the matching cooldown coroutine is waiting.
    /// </summary>
    private bool fearScreamTimeLimit = false;
    private bool hurtScreamTimeLimit = false;

    protected void Awake()
    {
        npc_audioSource = GetComponent<AudioSource>();
        // ILife may sit on a child object; CheckSoundPriority dereferences it for every sound
        // except death.
        life = GetComponentInChildren<ILife>();
    }

    public void SetSoundTypes(NPC_AI_MGender Gender, NPC_AI_MVoiceSelector Voice)
    {
        gender = Gender;
        voice = Voice;
    }

    /// <summary>
    /// Stops pending delays and cooldowns and clears the playing state, so the next request plays
    /// without waiting.
    /// </summary>
    public void FullReset()
    {
        StopAllCoroutines();
        fearScreamTimeLimit = false;
        hurtScreamTimeLimit = false;
        soundCounter = 0;
        soundNowPlaying = false;
        currentPrioritySound = CharacterConstSounds.countNames;
    }

    /// <summary>
    /// Unity's OnEnable calls this virtual hook, which registers the source with AudioController
    /// and resets all sound state.
    /// </summary>
    protected virtual void onEnable()
    {
        AudioController.RegisterSource(npc_audioSource, false);
        FullReset();
    }

    protected virtual void onDisable()
    {
        AudioController.UnRegisterSource(npc_audioSource);
        // Stopping the coroutines leaves the cooldown flags as they are; FullReset clears them on
        // the next enable.
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        onEnable();
    }

    private void OnDisable()
    {
        onDisable();
    }

    private bool CheckSoundPriority()
    {
        // Example: for a dead character, Hurt (2) is refused and Death (0) passes. While a clip
        // plays, Push (4) cannot interrupt Hurt (2), but Fear (1) can, and an equal priority also
        // replaces the current clip.
        if (newPrioritySound != 0)
        {
            if (life.Lived == false)
            {
                return false;
            }
        }
        if (soundNowPlaying)
        {
            if (newPrioritySound > currentPrioritySound)
            {
                return false;
            }
        }
        return true;
    }

    private void PlaySound()
    {
        // Stopping before the clip swap makes the new sound start from the beginning.
        npc_audioSource.Stop();
        npc_audioSource.clip = npc_PlayAudioClip;
        npc_audioSource.Play();
        currentPrioritySound = newPrioritySound;
        soundNowPlaying = true;
        // Bumping the counter invalidates the NowPlaying and DelayPlaying coroutines of earlier
        // sounds.
        soundCounter++;
        StartCoroutine(NowPlaying());
    }

    private IEnumerator NowPlaying()
    {
        int counter = soundCounter;
        // The wait length is read from npc_PlayAudioClip when the coroutine starts: the clip's
        // length, or 0.01 s when there is no clip.
        yield return new WaitForSeconds(npc_PlayAudioClip == null ? 0.01f : npc_PlayAudioClip.length);
        // If another sound started during the wait, that sound's own NowPlaying resets the state
        // later.
        if (counter != soundCounter)
        {
            yield break;
        }
        soundNowPlaying = false;
        currentPrioritySound = CharacterConstSounds.countNames;
    }

    /// <summary>
    /// Вопль ужаса.
    /// </summary>
    public void SoundFearScream()
    {
        // Fear requests skip the priority check here, and DelayPlaying runs it after the delay.
        // The cooldown starts even if the delayed sound is refused then.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (fearScreamTimeLimit)
        {
            return;
        }
        newPrioritySound = (int)NPC_HumanSoundPriorityGroups.Fear;
        npc_PlayAudioClip = GetClip(NPC_HumanSoundList.fear);
        // Passing the current soundCounter cancels this fear sound if any other sound starts
        // during the 0 to 2.5 s delay.
        StartCoroutine(DelayPlaying(NPC_HumanSoundPriorityGroups.Fear, npc_PlayAudioClip, soundCounter, UnityEngine.Random.Range(0f, 2.5f)));
        StartCoroutine(FearScreamTimeLimit());
    }

    /// <summary>
    /// Кто не спрятался, пытается шутить и отбрасывает руками угрозы.
    /// </summary>
    public void SoundFearDontShoot()
    {
        if (fearScreamTimeLimit)
        {
            return;
        }
        if (gameObject.activeSelf == false)
        {
            return;
        }
        newPrioritySound = (int)NPC_HumanSoundPriorityGroups.Fear;
        npc_PlayAudioClip = GetClip(NPC_HumanSoundList.target);
        // Like SoundFearScream, but with the target clip and a delay of at most 1 s; it shares the
        // fear cooldown.
        StartCoroutine(DelayPlaying(NPC_HumanSoundPriorityGroups.Fear, npc_PlayAudioClip, soundCounter, UnityEngine.Random.Range(0f, 1f)));
        StartCoroutine(FearScreamTimeLimit());
    }

    /// <summary>
    /// Вопль боли.
    /// </summary>
    public void SoundPlayHurt()
    {
        if (hurtScreamTimeLimit)
        {
            return;
        }
        // Half of hurt requests are dropped at random, since Range(0, 2) returns 0 or 1.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            return;
        }
        // The hurt cooldown starts only when the sound actually played.
        if (InnerSoundPlay(NPC_HumanSoundPriorityGroups.Hurt, NPC_HumanSoundList.hurt))
        {
            StartCoroutine(HurtScreamTimeLimit());
        }
    }

    public void SoundPlayPush()
    {
        InnerSoundPlay(NPC_HumanSoundPriorityGroups.Push, NPC_HumanSoundList.push);
    }

    public void SoundPlayDeath()
    {
        InnerSoundPlay(NPC_HumanSoundPriorityGroups.Death, NPC_HumanSoundList.death);
    }

    public void SoundPlaySayHello()
    {
        InnerSoundPlay(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayhello);
    }

    public void SoundPlaySayQuestion()
    {
        InnerSoundPlay(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayquestion);
    }

    public void SoundPlaySayAgro()
    {
        InnerSoundPlay(NPC_HumanSoundPriorityGroups.Talking, NPC_HumanSoundList.sayagro);
    }

    private bool InnerSoundPlay(NPC_HumanSoundPriorityGroups priority, NPC_HumanSoundList type)
    {
        if (gameObject.activeSelf == false)
        {
            return false;
        }
        // Set before the check, because CheckSoundPriority reads the field rather than a
        // parameter.
        newPrioritySound = (int)priority;
        if (!CheckSoundPriority())
        {
            return false;
        }
        npc_PlayAudioClip = GetClip(type);
        PlaySound();
        return true;
    }

    private AudioClip GetClip(NPC_HumanSoundList name)
    {
        // Gender, voice and sound type are passed as integer indices into the shared sound data.
        return NPC_HumanSoundsData.GetClip((int)gender, (int)voice, (int)name);
    }

    private IEnumerator DelayPlaying(NPC_HumanSoundPriorityGroups priority, AudioClip clip, int checkChanges, float rnd)
    {
        yield return new WaitForSeconds(rnd);
        // Restores the request fields, because other calls may have overwritten them during the
        // wait.
        newPrioritySound = (int)priority;
        npc_PlayAudioClip = clip;
        // checkChanges is the counter captured when the request was made; any sound played since
        // then cancels this one.
        if (checkChanges == soundCounter && CheckSoundPriority())
        {
            PlaySound();
        }
    }

    private IEnumerator FearScreamTimeLimit()
    {
        // The first step runs inside StartCoroutine, so the flag is already set for a second
        // request in the same frame.
        fearScreamTimeLimit = true;
        yield return limitFear;
        fearScreamTimeLimit = false;
    }

    private IEnumerator HurtScreamTimeLimit()
    {
        hurtScreamTimeLimit = true;
        yield return limitHurt;
        hurtScreamTimeLimit = false;
    }
}
