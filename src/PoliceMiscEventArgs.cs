/*
 * Carries police state changes, with each value paired with a Change flag that its setter raises,
 * so receivers act only on the flagged parts. Reset clears the flags and MissTarget but leaves the
 * other values as they were, so one instance can be refilled for the next event.
 */
using System;

public class PoliceMiscEventArgs : EventArgs
{
    public bool ChangeBustedRating;
    public float BustedRating;
    public bool Busted;
    public bool ChangeCrimeRating;
    public int CurrentCrimeRating;
    public int MaxCrimeRatingForNextStar;
    public bool ChangeLevel;
    public int CrimeLevel;
    public bool ChangeMissTarget;
    public bool MissTarget;
    public PoliceMiscEventArgs(){}
    
    public void SetBusted(float rating, bool busted) {
        ChangeBustedRating = true;
        BustedRating = rating;
        Busted = busted;
    }
    public void SetCrimeRating(int current, int nextMax) {
        ChangeCrimeRating = true;
        CurrentCrimeRating = current;
        MaxCrimeRatingForNextStar = nextMax;
    }
    public void SetMissTarget(bool state) {
        ChangeMissTarget = true;
        MissTarget = state;
    }
    public void SetCrimeLevel(int level) {
        ChangeLevel = true;
        CrimeLevel = level;
    }

    public void Reset() {
        ChangeBustedRating = false;
        ChangeCrimeRating = false;
        ChangeMissTarget = false;
        MissTarget = false;
        ChangeLevel = false;
    }
}
