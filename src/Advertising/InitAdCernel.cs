/*
 * The only place that creates the ad back-end. It takes the back-end that the scene holds with its
 * keys set in the inspector: an AppodealAdCernel first, else a UnityAdCernel. While the scene has
 * neither, the EmptyAdCernel stands in; it reports every ad as watched. The chosen back-end is
 * Init-ed once and handed to every caller (AdGenerator, ControllerFocusApplication,
 * GameController) until its object is destroyed with its scene; the stand-in is replaced as soon
 * as a scene back-end appears.
 */
using UnityEngine;

namespace Advertising
{
    public static class InitAdCernel
    {
        private static IAdvertCernel m_AdvertCernel;

        public static IAdvertCernel GetAdvertCernel
        {
            get
            {
                bool lost = IsLost(m_AdvertCernel);
                if (lost || m_AdvertCernel is EmptyAdCernel)
                {
                    IAdvertCernel cernel = FindSceneAdvertCernel();
                    if (cernel == null && lost)
                        cernel = new EmptyAdCernel();

                    if (cernel != null)
                    {
                        m_AdvertCernel = cernel;
                        m_AdvertCernel.Init();
                    }
                }
                return m_AdvertCernel;
            }
        }

        private static bool IsLost(IAdvertCernel cernel)
        {
            if (cernel == null)
                return true;
            // Back-end on a scene object: destroyed together with its scene.
            var component = cernel as Object;
            return !ReferenceEquals(component, null) && component == null;
        }

        private static IAdvertCernel FindSceneAdvertCernel()
        {
            var appodeal = Object.FindObjectOfType<AppodealAdCernel>();
            if (appodeal != null)
                return appodeal;

            var unity = Object.FindObjectOfType<UnityAdCernel>();
            if (unity != null)
                return unity;

            return null;
        }
    }
}
