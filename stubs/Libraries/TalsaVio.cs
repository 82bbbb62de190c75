// Stand-ins for the TalsaVio libraries: a bounce-scale behaviour, content info with its layer
// names, analytics that record each event in the log, and remote settings whose promo link is a
// setting (environment variable TOWN_PROMO_URL).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalsaVio
{
    public static class TalsaVioRemoteSettings
    {
        public static string PromoPopupUrl => Environment.GetEnvironmentVariable("TOWN_PROMO_URL") ?? "";
    }

    /// <summary>Squashes and stretches its object around the scale it started from, then settles back.</summary>
    public class BounceScaleBehaviour : MonoBehaviour
    {
        [Range(0f, 1f)] public float Amount = 0.2f;
        public float Duration = 0.4f;
        Vector3 m_InitialScale = Vector3.one;

        void Awake() => ResetInitialScale();

        public void ResetInitialScale() => m_InitialScale = transform.localScale;

        public void Trigger()
        {
            StopAllCoroutines();
            if (gameObject.activeInHierarchy) StartCoroutine(Bounce());
        }

        IEnumerator Bounce()
        {
            for (float t = 0f; t < Duration; t += Time.deltaTime)
            {
                float s = Amount * Mathf.Sin(t / Duration * Mathf.PI * 2f) * (1f - t / Duration);
                transform.localScale = Vector3.Scale(m_InitialScale, new Vector3(1f + s, 1f - s, 1f));
                yield return null;
            }
            transform.localScale = m_InitialScale;
        }
    }
}

namespace TalsaVio.Content
{
    [Serializable]
    public class TagManager
    {
        public string[] Layers = new string[0];
    }

    public abstract class ContentInfo : ScriptableObject
    {
        [SerializeField] TagManager m_TagManager = new TagManager();

        protected ContentInfo() { }

        public TagManager TagManager => m_TagManager;
    }

    /// <summary>Layer masks from a map of layer names, indexed by layer number.</summary>
    public static class LayerMask
    {
        public static int NameToLayer(string[] map, string name) => Array.IndexOf(map, name);

        public static string LayerToName(string[] map, int layer) => layer >= 0 && layer < map.Length ? map[layer] ?? "" : "";

        public static int GetMask(string[] map, params string[] names)
        {
            int mask = 0;
            foreach (var name in names)
            {
                int layer = NameToLayer(map, name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}

namespace TalsaVio.Analytics
{
    public static class AnalyticsController
    {
        public static void TrackEvent(string eventName, Dictionary<string, object> eventParameters) =>
            Debug.Log($"[analytics] {eventName} {{{string.Join(", ", eventParameters.Select(p => $"{p.Key}={p.Value}"))}}}");
    }
}

namespace TalsaVio.Util { internal static class Namespace { } }
