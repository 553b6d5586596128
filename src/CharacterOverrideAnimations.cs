/*
 * Looks up override animation clips by state name and clip ID from a list set in the inspector.
 * Lookups go through the singleton, or through a static wrapper that returns null when no instance
 * exists. Each Node groups the clips for one state name, and the last node matched is cached
 * because lookups keep asking for the same state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterOverrideAnimations : MonoSingleton<CharacterOverrideAnimations>
{
    [SerializeField] private List<Node> m_OverrideAnimations;
    private Node m_Cache; // кэширую для проверки последней анимации. Стейт меняется очень редко, а проверка будет спамом.

    public static AnimationClip Static_GetAnimationClip(string name, string id)
    {
        return Can ? m_I.GetAnimationClip(name, id) : null;
    }

    public AnimationClip GetAnimationClip(string name, string id)
    {
        AnimationClip clip;
        // The cache counts only when both the state name matches and that node has the ID;
        // otherwise the full search runs.
        if (m_Cache != null && m_Cache.NameState == name && m_Cache.TryGetClip(id, out clip)) return clip;

        // Searched from the end, so a later entry with the same state name wins. For example, with
        // nodes named Idle at 0 and 3, node 3 is tried first; if it lacks the ID, node 0 is tried
        // and becomes the cache.
        for (int i = m_OverrideAnimations.Count - 1; i >= 0; i--)
        {
            // Если текущий не тот, пропускаем
            if (m_OverrideAnimations[i].NameState != name) continue;

            m_Cache = m_OverrideAnimations[i];
            // Если нашли клип, то заканчиваем.
            if (m_Cache.TryGetClip(id, out clip)) return clip;
        }

        return null;
    }

    #region Nodes

    [System.Serializable]
    private class Node
    {
        public string NameState;
        public Node2[] Clips;

        public bool TryGetClip(string id, out AnimationClip clip)
        {
            for (int i = 0; i < Clips.Length; i++)
            {
                if (Clips[i].ID == id)
                {
                    clip = Clips[i].Clip;
                    return true;
                }
            }

            clip = null;
            return false;
        }
        public AnimationClip GetClip(string id)
        {
            AnimationClip clip;
            return TryGetClip(id, out clip) ? clip : null;
        }
    }
    [System.Serializable]
    private class Node2
    {
        public string ID;
        public AnimationClip Clip;
    }

    #endregion
}
