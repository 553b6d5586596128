/*
 * A star count that is always kept within MinStar and MaxStar, which are 0 and 5 by default. Every
 * write goes through Stars, which clamps the value, and changing a bound clamps the current value
 * again: with 4 stars, setting MaxStar to 2 leaves 2. The ++ and -- operators change the instance
 * itself and return it, so every holder of the reference sees the change.
 */
using UnityEngine;

public class StarLevel
{
    public const int DefaultStars = 5;
    public const int DefaultMin = 0;
    public const int DefaultMax = 5;
    
    private int m_Stars;
    private int m_FreezeMin;
    private int m_FreezeMax;

    public StarLevel() : this(0){}
    public StarLevel( int stars, int freezemin = DefaultMin, int freezemax = DefaultMax ) {
        m_FreezeMin = freezemin;
        m_FreezeMax = freezemax;
        Stars = stars;
    }
    
    public int MinStar {
        get { return m_FreezeMin; }
        set {
            if(m_FreezeMin == value)
                return;
            m_FreezeMin = value;
            Stars = m_Stars;
        }
    }
    
    public int MaxStar {
        get { return m_FreezeMax; }
        set {
            if(m_FreezeMax == value)
                return;
            m_FreezeMax = value;
            Stars = m_Stars;
        }
    }
    
    public int Stars {
        get { return m_Stars; }
        set {
            m_Stars = Mathf.Clamp( value, m_FreezeMin, m_FreezeMax );    
        }
    }
    
    public static StarLevel operator ++(StarLevel star)
    {
        star.Stars++;
        return star;
    }
    public static StarLevel operator --(StarLevel star)
    {
        star.Stars--;
        return star;
    }
    public static implicit operator int( StarLevel star ) {
        return star.m_Stars;
    }
}
