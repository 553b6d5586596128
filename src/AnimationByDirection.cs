/*
 * Stores animation categories keyed by integer id, each holding clips grouped by movement
 * direction, and hands out a random clip for the stored direction nearest to the one asked for.
 * Static calls go through the singleton instance. The instance finds the category through a
 * one-entry cache and passes the direction to AnimationByDirectionData. Add creates categories on
 * demand. Outside play mode, validating the component normalizes every stored direction.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// Нормализует анимации взависимости от переданного направления движения 
/// </summary>
public class AnimationByDirection : MonoSingleton<AnimationByDirection>
{
    /// <summary>
    /// Last category found or scanned by TryGetByID; it is checked first, so repeated lookups of
    /// the same id skip the list scan.
    /// </summary>
    private CategoryAnim m_Cache;
    [SerializeField]
    private List<CategoryAnim> m_AnimationsByID = new List<CategoryAnim>(32);
    

    /// <summary>
    /// Выдает рандомную анимацию для категоии по направлению движения
    /// </summary>
    public static AnimationClip Static_GetRandomClip(int id, Vector3 direction)
    {
        Vector3 closest;   
        return Static_GetRandomClip(id, direction, out closest);
    }

    /// <summary>
    /// Выдает рандомную анимацию для категоии по направлению движения, а так же направления, по которому проигрывалась анимаиця
    /// </summary>
    public static AnimationClip Static_GetRandomClip(int id, Vector3 direction, out Vector3 closest)
    {
        if (Can)
        {
            return m_I.GetRandomClip(id, direction, out closest);
        }

        // When Can is false the out direction is the zero vector, unlike the instance method,
        // which echoes the requested direction back.
        closest = default(Vector3);
        return null;
    }

    private bool TryGetByID(int id, out CategoryAnim elem)
    {
        if(m_Cache != null && m_Cache.ID == id)
        {
            elem = m_Cache;
            return true;
        }

        // Scans from the end, so with duplicate ids the last one in the list wins. On a miss the
        // cache is left holding element 0, which is harmless because its id is compared before it
        // is used.
        for(int i = m_AnimationsByID.Count - 1; i >= 0; i--)
        {
            m_Cache = m_AnimationsByID[i];

            if (m_Cache.ID == id)
            {
                elem = m_Cache;
                return true;
            }
        }

        elem = null;
        return false;
    }


    [ContextMenu("NormalizeVectors")]
    private void NormalizeVectors()
    {
        for(int i = 0; i < m_AnimationsByID.Count; i++)
            m_AnimationsByID[i].Anims.NormalizeVectors();
    }

    protected override void Validate()
    {
        if(!Application.isPlaying)
        {
            NormalizeVectors();
        }
    }




    /// <summary>
    /// Добавляет несколько анимаций под одну категорию по их направлению движения
    /// </summary>
    public void Add(int id,Vector3 dir,AnimationClip[] clips)
    {
        CategoryAnim category;
        
        //В случает если нет такой категории, то создается
        if(!TryGetByID(id, out category))
        {
            category = new CategoryAnim(id);
            m_AnimationsByID.Add(category);
            // Clears the cache after adding, so the next lookup rescans the list, which now holds
            // the new category.
            m_Cache = null;
        }

        // Clips go into the existing direction group within the data's tolerance of dir, or into a
        // new group when none is that close.
        category.Anims.AddAnimations(dir, clips);
    }
    /// <summary>
    /// Возвращает анимации под одну категорию по ID, если их нет, то возвращает NULL
    /// </summary>
    public CategoryAnim GetCategory(int id)
    {
        CategoryAnim result = null;
        return TryGetByID(id, out result) ? result : null;
    }
    /// <summary>
    /// Возвращает случайную анимацию под категорию, в завичимости от направления движения, а так же возвращает направления, по которому проигрывалась анимаиця
    /// </summary>
    public AnimationClip GetRandomClip(int id,Vector3 direction,out Vector3 closestDirection)
    {
        CategoryAnim category;

        //Если есть такая категория
        if (TryGetByID(id, out category))
            return category.Anims.GetRandomClipByDirection(direction,out closestDirection);

        closestDirection = direction;
        return null;
    }
    /// <summary>
    /// Возвращает случайную анимацию под категорию, в завичимости от направления движения
    /// </summary>
    public AnimationClip GetRandomClip(int id, Vector3 direction)
    {
        Vector3 closestDirection;
        return GetRandomClip(id, direction, out closestDirection);
    }



    /// <summary>
    /// Категория для анимаиций по 1 виду ID
    /// </summary>
    [Serializable]
    public class CategoryAnim
    {
        public int ID;

        public AnimationByDirectionData Anims;

        public CategoryAnim(int id)
        {
            ID = id;
            Anims = new AnimationByDirectionData(32);
        }
    }
}
