// Stand-ins for Unity's audio: data holders that keep what is set on them and make no sound.
namespace UnityEngine
{
    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
