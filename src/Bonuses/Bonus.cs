/*
 * A bonus whose availability and effect come from delegates; a missing CanFunc means unavailable,
 * and a missing CallAction does nothing.
 */
using System;

namespace Bonuses
{
    public class Bonus : BonusBase
    {
        public Func<bool> CanFunc;
        public Action CallAction;

        public Bonus() { }

        public override bool Can()
        {
            return CanFunc != null && CanFunc();
        }

        public override void Call()
        {
            if (CallAction != null) CallAction();
        }
    }
}
