/*
 * Singleton that relays the unlock event to subscribers such as lock buttons. It also routes
 * lock-button taps to PatriarchCtrUIManager's skip-pay prompt. ClearEvent drops every subscriber.
 */
using UnityEngine;

public class LockManage : MonoBehaviour {
    public delegate void Fun();
    public event Fun unLocking;

    public static LockManage Instance;

    private LockManage()
    {
        Instance=this;
    }

    void Awake()
    {
    }

    public void UnLocking()
    {
        if (unLocking!=null)
        {
            unLocking();
        }
    }

    public void LockBtnClickTopPanel()
    {
        if (PatriarchCtrUIManager.Instance)
        {
            PatriarchCtrUIManager.Instance.ShowSkipPayTop();
        }
    }

    public void ClearEvent()
    {
        unLocking = null;
    }
}
