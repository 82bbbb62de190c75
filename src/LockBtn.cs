/*
 * Overlay on a locked level. A short tap opens the pay prompt through LockManage. Unlocking
 * enables the TouchArea three parents up and hides this overlay. It subscribes in Awake and
 * unlocks at Start if the game is already unlocked.
 */
using UnityEngine;
using SagoTouch;

public class LockBtn : MonoBehaviour
{
    private float mouse_x;
    private float mouseDown_time;
    private float skew_x = 70;
    private float mouseClick_time=0.2f;

    void Awake()
    {
        LockManage.Instance.unLocking += UnLocking;
    }

    void Start()
    {
        if (PatriarchCtrUIManager.Instance.GetLockState())
        {
            UnLocking();
        }
    }

    void UnLocking()
    {
        transform.parent.parent.parent.GetComponent<TouchArea>().enabled = true;
        this.gameObject.SetActive(false);
    }

    void OnMouseUp()
    {
        
        // Counts as a tap: pressed at x=100 and released at x=150 within 0.1 s.
        if (Mathf.Abs(Input.mousePosition.x - mouse_x) < skew_x && (Time.time - mouseDown_time) < mouseClick_time)
        {
            print("关卡未开启");
            if (PatriarchCtrUIManager.Instance != null && PatriarchCtrUIManager.Instance.IsLock())return;
            LockManage.Instance.LockBtnClickTopPanel();
        }
    }
    
    void OnMouseDown()
    {
        mouse_x = Input.mousePosition.x;
        mouseDown_time = Time.time;

    }
}
