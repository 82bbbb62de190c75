/*
 * Component holding inspector-set prop data (expression, position, type and engine sound), plus a
 * Transform that is fetched on first access and then cached.
 */
using System;
using SagoTouch;
using SagoUtils;
using SagoAudio;
using UnityEngine;

namespace Town
{
    public class Prop : MonoBehaviour
    {
        [SerializeField] public Expression Expression;
        [SerializeField] public PropPosition PropPosition;
        [SerializeField] public PropType Type;
        [SerializeField] public AudioClip EngineSound;

        Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
    }
}
