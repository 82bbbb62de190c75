/*
 * One grid cell. It stores its GridCoordinate, set through SetCoordinate, and the IGriddable that
 * Grid writes into it; IsOccupied is true whenever that reference is non-null.
 */
using System.Collections.Generic;
using SagoCoroutine;
using SagoTouch;
using SagoUtils;
using UnityEngine;

namespace Town
{
    public class Slot : MonoBehaviour
    {
        public GridCoordinate Coordinate { get; private set; }
        public IGriddable Griddable { get; set; }

        Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        public bool IsOccupied { get { return Griddable != null; } }

        List<IGriddable> m_Griddables;

        public void SetCoordinate(int x, int y)
        {
            Coordinate = new GridCoordinate(x, y);
        }

        public bool Contains(Vector3 pos)
        {
            // Converting to Vector2 drops z, so only x and y distance count; points less than one
            // unit from the slot's position match.
            if (Vector2.Distance(pos, Transform.position) < 1f)
            {
                return true;
            }

            return false;
        }
    }
}
