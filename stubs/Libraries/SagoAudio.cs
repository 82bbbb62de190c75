// Stand-in for the SagoAudio library (also imported as CalterelAudio): one AudioManager for the
// whole game. It makes no sound.
using UnityEngine;

namespace SagoAudio
{
    public class AudioManager : MonoBehaviour
    {
        static AudioManager s_Instance;

        // The one manager: the scene's, or one made on first use that outlives scene loads.
        public static AudioManager Instance
        {
            get
            {
                if (s_Instance) return s_Instance;
                var go = GameObject.Find("AudioManager");
                s_Instance = go ? go.GetComponent<AudioManager>() : null;
                if (!s_Instance)
                {
                    go = new GameObject("AudioManager");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AudioManager>();
                }
                return s_Instance;
            }
        }

        [Range(0f, 1f)] public float Volume = 1f;
    }

    public class AudioAnimation : ScriptableObject { }
}
