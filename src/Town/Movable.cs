/*
 * 2D view of an object's Transform that implements IMovable. Position and LocalPosition read and
 * write x and y while keeping the current z. Velocity is a plain stored value, and Gravity exposes
 * the serialized m_Gravity. It never moves itself; Mover changes Position from Velocity.
 */
using UnityEngine;

namespace Town
{
    // Intended to be a 2D movable entity

    public class Movable : MonoBehaviour, IMovable
    {
        [SerializeField]
        public float m_Gravity;
        public float Gravity
        {
            get
            {
                return m_Gravity;
            }
        }
        private Transform m_Transform;
        private Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        // interface
        public Vector2 Position
        {
            get { return Transform.position; }
            set
            {
                // z comes from the current position, so assigning a Vector2 never resets it to 0.
                Vector3 newPos = new Vector3(value.x, value.y, Transform.position.z);
                Transform.position = newPos;
            }
        }
        public Vector2 LocalPosition
        {
            get { return Transform.localPosition; }
            set
            {
                Transform.localPosition = new Vector3(value.x, value.y, Transform.localPosition.z);
            }
        }     
        
        private Vector2 m_Position;
       
        private Vector2 m_Velocity;
	    public Vector2 Velocity
        {
		    get
            {
			    return m_Velocity ;
		    }
		    set
            {
			    m_Velocity = value;
		    }
	    }
    }
}
