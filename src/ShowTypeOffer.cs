/*
 * Offer display kinds: ad or review.
 */
using UnityEngine;

public enum ShowTypeOffer
{
    Ad,
    Review
}
