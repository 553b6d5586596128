/*
 * Static helpers that spawn car effects through the base AddGO, each first writing its fixed
 * prefab name into the parameters.
 */
using UnityEngine;

namespace VEHICLES.VisualEffects
{
    public class CarVisualEffectController : VisualEffectController
    {
        public const string fire = "CarEngineFire";
        public const string FireForWreck = "WreckVehicleEngineFire";
        public const string smoke = "CarEngineSmoke";
        /// <summary>
        /// No helper here applies the wheel slip names; callers set one of them on the parameters
        /// before calling AddWheelEffect.
        /// </summary>
        public const string wheelSlipAsphalt = "wheelSlipAsphalt";
        public const string wheelSlipSand = "wheelSlipSand";

        public static GameObject AddWheelEffect(DefaultParameters dp)
        {
            // Passes the parameters through untouched, so the prefab name must already be set.
            return AddGO(dp);
        }
        public static GameObject AddFire(DefaultParameters dp, bool useDmg=false)
        {
            dp.namePrefab = fire;
            GameObject go = AddGO(dp);
            return go;
        }
        public static GameObject AddFireForWreck(DefaultParameters dp, bool useDmg = false)
        {
            dp.namePrefab = FireForWreck;
            GameObject go = AddGO(dp);
            return go;
        }

        public static GameObject AddSmoke(DefaultParameters dp)
        {
            dp.namePrefab = smoke;
            return AddGO(dp);
        }
    }
}
