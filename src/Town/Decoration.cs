/*
 * Keeps a decoration flat at zero height from Awake, then grows it back to full height with a
 * damped spring when ScaleUp is called. The animation runs as a coroutine on a CoroutineRunner
 * passed in by the caller. Tapped does nothing and Hide simply deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
    public class Decoration : MonoBehaviour
    {

        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// Returns a fresh random value between 0.2 and 0.5 on every read, so two reads usually
        /// differ.
        /// </summary>
        public float WaitTime
        {
            get
            {
                return Random.Range(0.2f, 0.5f);
            }
        }
        public float Response
        {
            get
            {
                return 0.05f;
            }
        }
        public float Damping
        {
            get
            {
                return 0.2f;
            }
        }
        private float Scale {
            get
            {
                return Transform.localScale.y;
            }
            set
            {
                // Only the y axis takes the value; x and z are reset to 1 on every write, so a
                // Scale of 0 flattens the object to zero height.
                Transform.localScale = Vector3.right + Vector3.forward + Vector3.up * value;
            }
        }
        private float Velocity { get; set; }

        void Awake()
        {
            Scale = 0.0f;
        }

        public void ScaleUp(CoroutineRunner coroutineRunner)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // this stops calls on a decoration that has been destroyed.
            if (this == null)
            {
                return;
            }
            gameObject.SetActive(true);
            coroutineRunner.StartCoroutine(ScaleUpAsync());
        }

        public void Tapped()
        {
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        IEnumerator ScaleUpAsync()
        {
            Scale = 0.0f;
            while (this != null && !Mathf.Approximately(Scale, 1.0f))
            {
                // Spring step: from Scale 0, the first frame adds (1 - 0) * 0.05 = 0.05 to
                // Velocity and then to Scale, and Velocity decays to 0.04; it overshoots and
                // settles until Scale is approximately 1.
                Velocity += (1f - Scale) * Response;
                Scale += Velocity;
                Velocity *= 1f - Damping;
                yield return null;
            }
            if (this == null)
            {
                yield break;
            }
            // The loop ends at Mathf.Approximately rather than at equality, so this snaps the
            // height to exactly 1.
            Scale = 1f;
            yield break;
        }

    }
}
