/*
 * Rating thresholds per star, from 10 for the first star to 1000 for the fifth.
 */
using UnityEngine;

public enum RatingForStar
{
    FirstStar = 10,
    SecondStar = 20,
    ThirdStar = 100,
    FourthStar = 500,
    FithStar = 1000
}
