/*
 * Keeps the child planes in a list and shows the first as the current plane, moving to the next
 * one after each launch; planes rejoin the end of the list when they raise FinishedFlight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Town
{
    public class PlanePool : MonoBehaviour
    {
        private List<Plane> m_Planes;
        private Plane m_CurrentPlane;

        private List<Plane> Planes => m_Planes ??= GetComponentsInChildren<Plane>().ToList();
        
        private void Awake()
        {
            foreach (var plane in Planes)
            {
                plane.Hide();
                plane.FinishedFlight += Repool;
            }
            // Depool only reads the first entry; LaunchPlane is what removes a plane from the
            // list.
            m_CurrentPlane = Depool();
            ShowCurrentPlane();
        }

        private void OnEnable()
        {
            if (m_CurrentPlane)
            {
                ShowCurrentPlane();
            }
        }

        public void LaunchPlane()
        {
            if (m_CurrentPlane)
            {
                m_CurrentPlane.Launch();
                Planes.Remove(m_CurrentPlane);
                m_CurrentPlane = Depool();
                // The next plane appears 1.25 s later; if none are left, m_CurrentPlane stays null
                // until Repool supplies a returning plane, which is shown at once.
                Invoke(nameof(ShowCurrentPlane), 1.25f);
            }
        }

        private Plane Depool()
        {
            if (Planes.Count > 0)
            {
                return Planes[0];
            }

            return null;
        }

        private void ShowCurrentPlane()
        {
            if (m_CurrentPlane)
            {
                m_CurrentPlane.Show();
            }
        }

        private void Repool(Plane plane)
        {
            if (plane)
            {
                Planes.Add(plane);
                if (!m_CurrentPlane)
                {
                    m_CurrentPlane = plane;
                    ShowCurrentPlane();
                }
            }
        }
    }
}
