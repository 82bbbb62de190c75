// Stand-in for the SagoAudio library (formerly imported as CalterelAudio): one AudioManager that plays
// clips on AudioPlayers. Players keep their clip, volume, pitch and playing state; no sound is made.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SagoAudio
{
    public class AudioManager : MonoBehaviour
    {
        static AudioManager s_Instance;
        readonly List<AudioPlayer> m_Players = new List<AudioPlayer>();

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

        /// <summary>Plays the clip once on a free player (one that is not playing), at full volume
        /// and normal pitch.</summary>
        public AudioPlayer Play(AudioClip audioClip)
        {
            AudioPlayer player = m_Players.Find(p => p && !p.IsPlaying && !p.IsFading);
            if (!player)
            {
                var go = new GameObject("AudioPlayer", typeof(AudioSource));
                go.transform.SetParent(transform, false);
                player = go.AddComponent<AudioPlayer>();
                m_Players.Add(player);
            }
            Debug.Log("[audio] " + (audioClip ? audioClip.name : "no clip"));
            var source = player.Source;
            source.clip = audioClip;
            source.volume = 1f;
            source.pitch = 1f;
            source.loop = false;
            source.Play();
            return player;
        }
    }

    public class AudioPlayer : MonoBehaviour
    {
        AudioSource m_Source;
        internal bool IsFading { get; private set; }

        public AudioSource Source => m_Source ? m_Source : m_Source = GetComponent<AudioSource>();
        public bool IsPlaying => Source.isPlaying;
        public float Volume { get => Source.volume; set => Source.volume = value; }

        public void Stop()
        {
            StopAllCoroutines();
            IsFading = false;
            Source.Stop();
        }

        public void FadeVolume(float from, float to, float duration, Action<AudioPlayer> completionDelegate)
        {
            StopAllCoroutines();
            StartCoroutine(Fade(from, to, duration, completionDelegate));
        }

        IEnumerator Fade(float from, float to, float duration, Action<AudioPlayer> completion)
        {
            IsFading = true;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                Volume = Mathf.Lerp(from, to, t / duration);
                yield return null;
            }
            Volume = to;
            IsFading = false;
            completion?.Invoke(this);
        }
    }

    /// <summary>A looping clip that fades in and out, such as a piece of music.</summary>
    public class AudioSetElement : MonoBehaviour
    {
        public AudioClip Clip;
        public bool Loop = true;
        [Range(0f, 1f)] public float Volume = 1f;
        AudioPlayer m_Player;

        public AudioPlayer Player => m_Player;

        public AudioPlayer FadeIn(float duration)
        {
            if (!m_Player || !m_Player.IsPlaying) m_Player = AudioManager.Instance.Play(Clip);
            m_Player.Source.loop = Loop;
            m_Player.FadeVolume(0f, Volume, duration, null);
            return m_Player;
        }

        public void FadeOut(float duration)
        {
            if (m_Player && m_Player.IsPlaying) m_Player.FadeVolume(m_Player.Volume, 0f, duration, p => p.Stop());
        }
    }

    /// <summary>Plays one of its clips at a time, in a shuffled order.</summary>
    public class AudioSetElementCollection : MonoBehaviour
    {
        public List<AudioClip> Clips = new List<AudioClip>();
        SagoUtils.RandomArrayIndex m_Index;

        public AudioPlayer Play()
        {
            if (Clips.Count == 0) return null;
            m_Index ??= new SagoUtils.RandomArrayIndex(Clips.Count);
            return AudioManager.Instance.Play(Clips[m_Index.Advance]);
        }
    }

    public class AudioAnimation : ScriptableObject { }
}

namespace SagoAudio.Formats.Json { internal static class Namespace { } }
