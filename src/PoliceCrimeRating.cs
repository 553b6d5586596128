/*
 * Turns an accumulated crime rating into a star level using ascending thresholds, where
 * ratingLevels[i] is the rating needed for i stars. AddRating keeps the rating at zero or above
 * and then recomputes the level. Setting Level works the other way: it clamps the stars and, if
 * the level changed, moves the rating to that star's threshold.
 */
using UnityEngine;

public class PoliceCrimeRating
{
    private StarLevel m_Level;
    private int[] ratingLevels;
    private int m_Rating;
    
    public PoliceCrimeRating(int[] levels) {
        m_Level = new StarLevel();
        SetRatingLevels( levels );
    }
    public StarLevel CrimeLevel => m_Level;
    public void SetNewCrimeLevel(int value,int min, int max) {
        m_Level = new StarLevel(value, min, max);
    }
    public void SetRatingLevels( int[] levels ) {
        // A null array becomes a single 0 threshold, which allows only zero stars. Reassigning
        // Level afterwards clamps the current stars to the new array.
        ratingLevels = ( levels == null ) ? new int[1] : levels ;
        Level = m_Level.Stars;  // Clamp for Level
    }
    public void AddRating( int rating ) {
        m_Rating += rating;
        if(m_Rating < 0 )
            m_Rating = 0;
        InnerChangeLevel();
    }
    
    public int ImprovedAddRating( int rating ) {
        AddRating( rating );
        return m_Rating;
    }
    
    public int CurrentRating => m_Rating;
    public int RatingLevel( int level) {
        return ratingLevels[ 
            ( level < 0 ) ? 0 : (( level >= ratingLevels.Length ) ? ratingLevels.Length - 1 : level )]; 
    }
    public int NextRatingLevel() {
        return RatingLevel( (int)m_Level + 1 );
    }
    
    private void InnerChangeLevel() {
        if(m_Rating == 0 && (int)m_Level != 0)
            m_Level.Stars = 0;
            
        // Takes the highest index whose threshold the rating reaches, and index 0 always matches.
        // With thresholds 0, 100 and 300, a rating of 150 gives 1 star, which StarLevel may clamp
        // further.
        for( int i = ratingLevels.Length-1 ;  i >= 0 ;  --i ) {
            if(i == 0 || m_Rating >= ratingLevels[i]) {
                if((int)m_Level != i)
                    m_Level.Stars = i;
                break;
            }
        }
    }
    public int Level {
        get { return m_Level; }
        set {
            var oldLvl = m_Level.Stars;
            value = ( value < 0 ) ? 0 : (( value >= ratingLevels.Length ) ? ratingLevels.Length - 1 : value );
            m_Level.Stars = value;

            if (oldLvl != m_Level.Stars) m_Rating = ratingLevels[m_Level.Stars];
        }

    }
}
