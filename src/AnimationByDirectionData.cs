/*
 * Groups animation clips by direction vector and finds the group whose stored direction is nearest
 * to a requested one, by squared distance between normalized vectors. Adding uses the same search
 * with a small tolerance, so nearly equal directions share one group. Lookups use no tolerance and
 * match the nearest group whenever any group exists. The last match is cached by index, and the
 * cache is reset whenever a group is added.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// Группирует анимации, по векторам направлениям 
/// </summary>
[Serializable]
public class AnimationByDirectionData
{
    /// <summary>
    /// A struct stored by value in the list, but Clips is a reference, so a copy taken out of
    /// m_Anims still adds clips to the stored group.
    /// </summary>
    [Serializable]
    private struct AnimByDirection
    {
        public Vector3 Direction;
        public List<AnimationClip> Clips;

        public AnimByDirection(Vector3 dir, int cap)
        {
            Direction = dir;
            Clips = new List<AnimationClip>(cap);
        }

        public void AddClip(AnimationClip clip)
        {
            // Null clips and clips already in the group are skipped, so each clip appears at most
            // once per direction.
            if (clip != null && !Clips.Contains(clip))
            {
                Clips.Add(clip);
            }
        }
        public void AddClips(AnimationClip[] clips)
        {
            if (clips == null)
                return;

            for (int i = 0; i < clips.Length; i++)
                AddClip(clips[i]);
        }

    }

    /// <summary>
    /// Compared against squared distance, so two normalized directions count as the same group only
    /// when they are closer than about 0.0045.
    /// </summary>
    private const float ClosestVector3Epsilon = 0.00002f;//Погрешность есть поиске указанного нами вектора, в списке

    [SerializeField]
    private List<AnimByDirection> m_Anims;
    private Vector3 m_CacheLastDir;
    private int m_CacheLastIndex = -1;

    public AnimationByDirectionData(int cap)
    {
        m_Anims = new List<AnimByDirection>(cap);
    }
    

    /// <summary>
    /// Количество групп анимаций по направлениям
    /// </summary>
    public int Count
    {
        get
        {
            return m_Anims.Count;
        }
    }
    /// <summary>
    /// Возвращает направление, по индексу
    /// </summary>
    public Vector3 this[int index]
    {
        get
        {
            return index > -1 && index < m_Anims.Count ? m_Anims[index].Direction : default(Vector3);
        }
    }




    #region ADD
    public void AddAnimations(Vector3 dir, List<AnimationClip> anims)
    {
        AddAnimations(dir, anims.ToArray());
    }
    public void AddAnimations(Vector3 dir,AnimationClip[] anims)
    {
        var noramlized = dir;
        var id = GetClosestDirection(ref noramlized, ClosestVector3Epsilon);
        //Если нету такого вектора, то создается новый
        var elem = id == -1 ? new AnimByDirection(dir.normalized, 32) : m_Anims[id];

        if(id == -1)
        {
            m_Anims.Add(elem);
            // Invalidates the cached match so the next search rescans the list, which now includes
            // the new group.
            m_CacheLastIndex = -1;
        }

        elem.AddClips(anims);
    }
    public void AddAnimation(Vector3 dir, AnimationClip anim)
    {
        var noramlized = dir;
        var id = GetClosestDirection(ref noramlized, ClosestVector3Epsilon);
        //Если нету такого вектора, то создается новый
        var elem = id == -1 ? new AnimByDirection(dir.normalized, 32) : m_Anims[id];

        if (id == -1)
        {
            m_Anims.Add(elem);
            m_CacheLastIndex = -1;
        }

        elem.AddClip(anim);
    }
    #endregion


    #region GETS


    public List<AnimationClip> GetClipsByDirection(Vector3 direction)
    {
        List<AnimationClip> clips;
        Vector3 closestDirection;
        var found = TryGetClipsAndClosestDirection(direction,out clips,out closestDirection);
        return found ? clips : null;
    }
    public bool TryGetClipsByDirection(Vector3 direction,out List<AnimationClip> clips)
    {
        Vector3 closestDirection;
        return TryGetClipsAndClosestDirection(direction, out clips, out closestDirection);
    }
    public bool TryGetClipsAndClosestDirection(Vector3 direction, out List<AnimationClip> clips,out Vector3 closestDirection)
    {
        closestDirection = direction;
        clips = null;

        //Если анимацийй нету, то мы будем просто возвражать данные по умолчанию
        var comparisonCount = m_Anims.Count;
        if (comparisonCount <= 0)
            return false;

        // Passing direction by reference replaces it with the matched group's stored vector, and
        // that vector is what closestDirection receives.
        var closestIndex = GetClosestDirection(ref direction);


        if (closestIndex < 0)
            return false;

        closestDirection = direction;
        clips = m_Anims[closestIndex].Clips;

        return true;
    }

    public AnimationClip GetRandomClipByDirection(Vector3 direction)
    {
        Vector3 closestDir;
        return GetRandomClipByDirection(direction, out closestDir);
    }
    public AnimationClip GetRandomClipByDirection(Vector3 direction, out Vector3 closestDir)
    {
        AnimationClip clip;
        var found = TryGetRandomClipByDirection(direction, out clip,out closestDir);
        return found ? clip : null;
    }

    public bool TryGetRandomClipByDirection(Vector3 direction, out AnimationClip clip)
    {
        Vector3 closestDir;
        return TryGetRandomClipByDirection(direction, out clip, out closestDir);
    }
    public bool TryGetRandomClipByDirection(Vector3 direction,out AnimationClip clip,out Vector3 closestDirection)
    {
        clip = null;

        List<AnimationClip> clips;
        // A matching group with no clips counts as not found, so clip stays null.
        var found = TryGetClipsAndClosestDirection(direction,out clips,out closestDirection) && clips.Count > 0;
        //Если нашли, то достаем рандомную анимку
        if (found)
        {
            clip = clips[MasterScript.rand.Next(0, clips.Count)];
        }

        return found;
    }
    #endregion

    /// <summary>
    /// Returns the index of the nearest stored direction, or -1 when none is strictly closer than
    /// diff; on a match it overwrites direction with the stored vector. Example: with stored
    /// (1,0,0) and (0,0,1), the query (2,0,1) normalizes to about (0.894,0,0.447). Its squared
    /// distances are 0.211 and 1.106, so index 0 and (1,0,0) come back.
    /// </summary>
    private int GetClosestDirection(ref Vector3 direction,float diff = float.PositiveInfinity)
    {
        var normalized = direction.normalized;

        // When the normalized query lies within squared distance 0.00001 of the vector saved at
        // the last match, the cached index is reused without scanning, provided it is within diff.
        if(m_CacheLastIndex != -1)
        {
            float sqrMagnitude = (m_CacheLastDir - normalized).sqrMagnitude;
            if (sqrMagnitude <= 0.00001f && (normalized - m_Anims[m_CacheLastIndex].Direction).sqrMagnitude < diff)
            {
                direction = m_Anims[m_CacheLastIndex].Direction;
                return m_CacheLastIndex;
            }
        }

        var closest = normalized;
        int closestIndex = -1;

        // The strict comparison in a downward scan means that, on equal distances, the group with
        // the higher index is kept.
        for (int i = m_Anims.Count - 1; i >= 0; i--)
        {
            Vector3 animDirection = m_Anims[i].Direction;

            float sqrMagnitude = (normalized - animDirection).sqrMagnitude;
            if (sqrMagnitude < diff)
            {
                diff = sqrMagnitude;
                closestIndex = i;
                closest = animDirection;
            }
        }

        if(closestIndex != -1)
        {
            m_CacheLastDir = direction;
            m_CacheLastIndex = closestIndex;

            direction = closest;
        }

        return closestIndex;
    }

    /// <summary>
    /// Each element is written back because Direction belongs to a struct copy; normalizing only
    /// the copy would leave the list unchanged.
    /// </summary>
    public void NormalizeVectors()
    {
        for (int i = 0; i < m_Anims.Count; i++)
        {
            var elem = m_Anims[i];
            elem.Direction.Normalize();
            m_Anims[i] = elem;
        }
    }
}
