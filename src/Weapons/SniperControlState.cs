/*
 * Sniper control modes: off, on and aiming.
 */
namespace Weapons
{
    public enum SniperControlState
    {
        Off,
        On,
        Aim
    }
}
