/*
 * Abstract bonus contract: Can reports availability, and Call applies the bonus.
 */
using UnityEngine;


namespace Bonuses
{
    public abstract class BonusBase
    {
        public abstract bool Can();
        public abstract void Call();
    }
}
