// Stand-in for the mesh animation library (formerly imported as SagoMesh): animations are lists of
// mesh frames; an animator shows one frame at a time on its MeshFilter and steps through them.
using System.Collections.Generic;
using UnityEngine;

namespace CalterelMesh
{
    [System.Serializable]
    public class MeshAnimationFrame
    {
        public Mesh Mesh;
    }

    public class MeshAnimation : ScriptableObject
    {
        public MeshAnimationFrame[] Frames = new MeshAnimationFrame[0];
        public float FramesPerSecond = 24f;
    }

    public class MeshAnimator : MonoBehaviour
    {
        [SerializeField] MeshAnimation m_Animation;
        public bool Loop;
        float m_Elapsed;

        public MeshAnimation Animation { get => m_Animation; set => m_Animation = value; }
        public int CurrentIndex { get; private set; }
        public int LastIndex => m_Animation ? m_Animation.Frames.Length - 1 : 0;
        public bool IsPlaying { get; private set; }
        public float Duration => m_Animation && m_Animation.FramesPerSecond > 0f ? m_Animation.Frames.Length / m_Animation.FramesPerSecond : 0f;

        public void Jump(int index)
        {
            CurrentIndex = Mathf.Clamp(index, 0, Mathf.Max(LastIndex, 0));
            var filter = GetComponentInChildren<MeshFilter>(true);
            if (filter && m_Animation && CurrentIndex < m_Animation.Frames.Length && m_Animation.Frames[CurrentIndex]?.Mesh)
                filter.sharedMesh = m_Animation.Frames[CurrentIndex].Mesh;
        }

        public void Play()
        {
            m_Elapsed = 0f;
            IsPlaying = true;
            Jump(0);
        }

        public void Stop() => IsPlaying = false;

        void Update()
        {
            if (!IsPlaying || !m_Animation) return;
            m_Elapsed += Time.deltaTime;
            int frame = Mathf.FloorToInt(m_Elapsed * m_Animation.FramesPerSecond);
            if (frame > LastIndex)
            {
                if (Loop) frame %= LastIndex + 1;
                else
                {
                    frame = LastIndex;
                    IsPlaying = false;
                }
            }
            if (frame != CurrentIndex) Jump(frame);
        }
    }

    /// <summary>Plays one of its child animators, named by key, and hides the others.</summary>
    public class MeshAnimatorMultiplexer : MonoBehaviour
    {
        public MeshAnimator GetAnimator(string key)
        {
            foreach (var animator in GetComponentsInChildren<MeshAnimator>(true))
                if (animator.name == key) return animator;
            return null;
        }

        public void Play(MeshAnimator animator)
        {
            foreach (var other in GetComponentsInChildren<MeshAnimator>(true))
                if (other != animator) other.gameObject.SetActive(false);
            if (!animator) return;
            animator.gameObject.SetActive(true);
            animator.Play();
        }
    }
}
