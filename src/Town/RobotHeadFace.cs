/*
 * On the first WakeUp call where both objects are assigned, this hides the sleeping face object
 * and shows the awake one. Later calls do nothing.
 */
using UnityEngine;

namespace Town
{
    public class RobotHeadFace : MonoBehaviour
    {
        [SerializeField] private GameObject m_Sleeping;
        [SerializeField] private GameObject m_Awake;

        private bool m_IsAwake = false;

        public void WakeUp()
        {
            if (!m_IsAwake) {
                if (m_Sleeping && m_Awake) {
                    m_Sleeping.SetActive(false);
                    m_Awake.SetActive(true);
                    m_IsAwake = true;
                }
            }
        }
    }
}
