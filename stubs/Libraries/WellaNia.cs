// Stand-in for the platform library: the active platform (the device is Android) and the
// per-platform settings prefabs, which the start registers as resources "PlatformSettings/<platform>".
using UnityEngine;

namespace WellaNia
{
    public enum Platform { Unknown, Android, iOS }

    public static class PlatformUtil
    {
        public static Platform ActivePlatform => Platform.Android;

        public static T GetSettings<T>(Platform platform) where T : Component
        {
            var settings = Resources.Load<GameObject>("PlatformSettings/" + platform);
            return settings ? settings.GetComponent<T>() : null;
        }
    }

    public class ProductInfo : MonoBehaviour
    {
        [SerializeField] string m_AnalyticsName;

        public string AnalyticsName { get => m_AnalyticsName; set => m_AnalyticsName = value; }
    }
}
