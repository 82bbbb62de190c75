/*
 * Debug camera mover. While W, A, S or D is held, each frame shifts the assigned Camera transform
 * up, left, down or right at 2 world units per second, and opposite keys held together cancel out.
 */
using UnityEngine;

namespace Town
{
    public class PayloadSceneController : MonoBehaviour
    {
        private Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        [SerializeField]
        public Transform Camera;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Time.deltaTime keeps the speed independent of frame rate; Camera must be assigned
            // before any of these keys is pressed.
            if (Input.GetKey("w"))
            {
                Camera.position += Vector3.up * Time.deltaTime * 2f;
            }
            if (Input.GetKey("a"))
            {
                Camera.position -= Vector3.right * Time.deltaTime * 2f;
            }
            if (Input.GetKey("s"))
            {
                Camera.position -= Vector3.up * Time.deltaTime * 2f;
            }
            if (Input.GetKey("d"))
            {
                Camera.position += Vector3.right * Time.deltaTime * 2f;
            }
        }
    }
}
