/*
 * Event data carrying one integer rating, set at construction.
 */
using System;

public class RatingEventArgs : EventArgs
{
    public RatingEventArgs(int rating)
    {
        Rating = rating;
    }
    public int Rating { 
        get; 
        set; 
    }
}
