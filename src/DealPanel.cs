/*
 * Holds the PatriarchCtrUIManager lock for as long as this object stays enabled.
 */
using UnityEngine;

public class DealPanel : MonoBehaviour
{


    void OnEnable()
    {
        PatriarchCtrUIManager.Instance.SetLock(true);
    }

    void OnDisable()
    {
        PatriarchCtrUIManager.Instance.SetLock(false);
    }
}
