/*
 * Spins the turbine about z in a random direction and eases its speed toward a random target of 10
 * to 20 degrees per second. BoostSpeed adds 100, which then decays back toward the target. Play
 * marks the turbine as placed, so one that is disabled and re-enabled resumes spinning straight at
 * its target speed.
 */
using System.Collections;
using UnityEngine;

namespace Town
{
    public class WindTurbine : MonoBehaviour
    {
        private Transform m_Transform;
        private Transform Transform
        {
            get
            {
                return this.m_Transform = this.m_Transform ?? this.GetComponent<Transform>();
            }
        }

        private float m_Speed;
        private float m_TargetSpeed;
        private float m_SpinDirection;
        private bool m_IsPlaced;

        private void Awake()
        {
            this.m_TargetSpeed = Random.Range(10f, 20f);
            this.m_SpinDirection = Random.value > 0.5f ? 1f : -1f;
        }

        private void OnDisable()
        {
            this.Stop();
        }

        private void OnEnable()
        {
            if (this.m_IsPlaced)
            {
                this.Play();
                this.m_Speed = this.m_TargetSpeed;
            }
        }

        public void Play()
        {
            this.StartCoroutine(this.Spin());
            this.m_IsPlaced = true;
        }

        public void Stop()
        {
            this.m_Speed = 0f;
            this.StopAllCoroutines();
        }

        public void BoostSpeed()
        {
            // Repeated calls stack before the decay pulls the speed back.
            this.m_Speed += 100;
        }

        private IEnumerator Spin()
        {
            var epsilon = 0.1f;
            while (true)
            {
                var speedDelta = Mathf.Abs(this.m_Speed - this.m_TargetSpeed);
                if (speedDelta > epsilon)
                {
                    // Closes 1% of the gap each frame, so a boost from 15 to 115 falls by about 1
                    // per frame at first. Easing stops once the speed is within 0.1 of the target.
                    this.m_Speed = Mathf.Lerp(this.m_Speed, this.m_TargetSpeed, 0.01f);
                }
                this.Transform.Rotate(0f, 0f, this.m_Speed * Time.deltaTime * this.m_SpinDirection);
                yield return null;
            }
        }
    }
}
