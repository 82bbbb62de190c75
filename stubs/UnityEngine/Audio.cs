// Stand-ins for Unity's audio: data holders that keep what is set on them and make no sound.
namespace UnityEngine
{
    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name = "AudioClip", float length = 1f) { this.name = name; this.length = length; }

        public float length { get; }
    }

    /// <summary>Plays nothing: keeps its clip, volume, pitch and loop, and counts as playing for the
    /// clip's length unless it loops or is stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        float m_StartedAt = -1f;

        public void Play() => m_StartedAt = Time.time;
        public void Stop() => m_StartedAt = -1f;

        public bool isPlaying =>
            m_StartedAt >= 0f && (loop || clip == null || Time.time - m_StartedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
    }
}
