/*
 * Stretches an object along its direction of motion. The outer container turns to face the
 * velocity and scales along it. The inner container's world z angle shifts by the opposite of the
 * outer's change. Reset restores unit scale and zero rotation on both.
 */
using UnityEngine;

namespace Town
{
    public class Skewer : MonoBehaviour
    {
        [SerializeField]
        public Transform OuterContainer;
        [SerializeField]
        public Transform InnerContainer;

        public Vector2 HomePosition
        {
            get; set;
        }

        public bool UpdatePosition
        {
            get; set;
        }

        public float Response
        {
            get; set;
        }

        public void UpdateSkew(Vector2 velocity)
        {
            UpdateRotation(velocity);
            UpdateScale(velocity);
        }

        public void Reset()
        {
            OuterContainer.localScale = new Vector3(1f, 1f, 1f);
            InnerContainer.localScale = new Vector3(1f, 1f, 1f);
            OuterContainer.eulerAngles = Vector3.zero;
            InnerContainer.eulerAngles = Vector3.zero;
        }

        private void UpdateRotation(Vector2 velocity)
        {
            // Velocity direction in degrees; (0,1) gives 90.
            float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
            float currentAngle = OuterContainer.eulerAngles.z - angle;

            OuterContainer.eulerAngles = new Vector3(0f, 0f, angle);
            InnerContainer.eulerAngles += new Vector3(0f, 0f, currentAngle);
        }

        private void UpdateScale(Vector2 velocity)
        {
            // Speed 0.5 with Response 0.4 gives thinness 0.8 and width 1.2, stretched along local
            // x and squeezed along y.
            float thinnessMod = Mathf.Max(new float[] { 1f - velocity.magnitude * Response });
            float inverseThinnessMod = 1f + (1f - thinnessMod);
            OuterContainer.localScale = new Vector3(inverseThinnessMod, thinnessMod, 1f);
        }
    }
}
