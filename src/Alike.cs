/*
 * Mirrors this component's enabled state onto the m_obj object's active state.
 */
using UnityEngine;

public class Alike : MonoBehaviour
{
    public GameObject m_obj;
    void OnEnable()
    {
        m_obj.SetActive(true);
    }
    void OnDisable()
    {
        m_obj.SetActive(false);
    }
}
