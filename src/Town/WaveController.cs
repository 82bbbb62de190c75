/*
 * Each frame, fades every child Wave's tint in and out and drifts it sideways. One shared
 * MaterialPropertyBlock carries the colour, so the material asset is not changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
    public class WaveController : MonoBehaviour
    {
        private Transform m_Transform;

        public Transform Transform
        {
            get
            {
                this.m_Transform = this.m_Transform ?? this.GetComponent<Transform>();
                return this.m_Transform;
            }
        }

        MaterialPropertyBlock PropertyBlock { get; set; }

        private List<Wave> m_Waves;
        private List<Wave> Waves
        {
            get
            {
                // Children are gathered on the first Update, so waves added later are not picked
                // up.
                this.m_Waves = this.m_Waves ?? new List<Wave>(
                    this.GetComponentsInChildren<Wave>());
                return this.m_Waves;
            }
        }

        private void Start()
        {
            PropertyBlock = new MaterialPropertyBlock();
        }

        private void Update()
        {
            foreach (var wave in this.Waves)
            {
                // Alpha follows 0.3 * sin(5 * progress), ranging from -0.3 to 0.3. The sideways
                // drift of 0.001 * sin(progress) is added to the position each frame, not set.
                var progress = (Time.time * 0.5f) + wave.Offset;
                var maxAlpha = 0.3f;
                var color = new Color(0.4745098f, 0.827451f, 0.99215686f, maxAlpha * Mathf.Sin(progress * 5.0f));
                PropertyBlock.SetColor("_Color", color);

                // Animate
                wave.Transform.localPosition += Vector3.right * Mathf.Sin(progress) * 0.001f;
                // The block is overwritten for each wave just before being applied, so one
                // instance serves all waves.
                wave.Renderer.SetPropertyBlock(this.PropertyBlock);
            }
        }
    }
}
