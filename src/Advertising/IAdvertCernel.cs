/*
 * Declares the advert kinds, advert lifecycle states and the contract an advert backend fulfils:
 * initialise, tick through ManualUpdate, check whether a kind is loaded, show one with an optional
 * result callback, and report state changes through ChangeState.
 */
using Advertising;
using System;
using UnityEngine;

namespace Advertising
{
    public enum AdType
    {
        NONE           = 0,
        /// <summary>
        /// Each named kind apart from NONE and ALL is its own power of two, so kinds can be OR-ed
        /// into one mask.
        /// </summary>
        BANNER         = 1 << 0,
        BANNER_BOTTOM  = 1 << 1,
        BANNER_TOP     = 1 << 2,
        VIDEO          = 1 << 3,
        REWARDED_VIDEO = 1 << 4,
        INTERSTITIAL   = 1 << 5,
        /// <summary>
        /// As a two's complement int, -1 has every bit set, so it overlaps every other kind.
        /// </summary>
        ALL            = -1
    }

    public enum StateAdvert
    {
        None,
        Begin,
        End,
        Closed
    }

    public interface IAdvertCernel
    {
        event Action<AdvertStateInfo> ChangeState;
        void Init();
        bool ShowAdvertWithCallback(AdType type, Action<AdStateResult> callback = null);
        bool IsLoadAdvert(AdType adType);
        AdType[] AvailableTypes { get; }
        void ManualUpdate();
        void Clear();
        void ManualCallAdvertClosed(AdType type);
    }
}
