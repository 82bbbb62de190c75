/*
 * Purchase panel that starts an Android payment and shows whether the game is bought. Awake finds
 * its buttons by child path and wires them. Start seeds IsBuy from PatriarchCtrUIManager's lock
 * state. Clicking buy disables the buttons, schedules PayFail to re-enable them after two seconds
 * and calls StarPay on the current Android activity. PaySucceed sets IsBuy, which unlocks the
 * game. It also stores the purchase in PlayerPrefs and re-enables the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPanel : SecondaryPanelBase
{
    Button  buybtn;

    GameObject alreadybuyImage;

    private Vector3 inceptionPos;

    private bool isBuy;

    /// <summary>
    /// Setting true shows the bought marker, blocks buying and unlocks through both managers; false
    /// only restores the button. Each true assignment repeats the unlock calls.
    /// </summary>
    public bool IsBuy
    {
        get
        {
            return isBuy;
        }

        set
        {
            isBuy = value;

            switch (isBuy)
            {
                case false:
                    alreadybuyImage.SetActive(false);
                    buybtn.interactable = true;
                    break;
                case true:
                    alreadybuyImage.SetActive(true);
                    buybtn.interactable = false;
                    PatriarchCtrUIManager.Instance.SetToUnLock();
                    if(LockManage.Instance!=null)LockManage.Instance.UnLocking();
                    break;
                default:
                    break;
            }
               
        }
    }



    /// <summary>
    /// base.Awake is not called, so closeBtn and panelBtn are assigned here instead.
    /// </summary>
    protected override void Awake()
    {
        closeBtn = transform.Find("BackgroundImg/CloseBtn").GetComponent<Button>();
        buybtn= transform.Find("BackgroundImg/BuyBtn").GetComponent<Button>();
        buybtn.onClick.AddListener(BuyBtnOnClick);
        inceptionPos = transform.position;
        alreadybuyImage = buybtn.transform.Find("Image").gameObject;
        closeBtn.onClick.AddListener(TCloseBtnOnClick);
        panelBtn = GetComponent<Button>();
        if (panelBtn != null)
        {
            panelBtn.onClick.AddListener(TCloseBtnOnClick);
        }
    }

    void Start()
    {
        IsBuy= PatriarchCtrUIManager.Instance.GetLockState();
    }

    void BuyBtnOnClick()
    {
        AccessPay();
    }


    void TCloseBtnOnClick()
    {
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.BuyP, false);
        // PartP is reopened only when isClickPatr is set; otherwise closing just hides this panel.
        if(!PatriarchCtrUIManager.Instance.isClickPatr)return;
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.PartP, true);
    }

    void AccessPay()
    {
        //按键防重复
        Invoke("PayFail",2);
        buybtn.enabled = false;
        closeBtn.enabled = false;
        panelBtn.enabled = false;
        Debug.Log("1234ccc--- Unity Call Android");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log("1234unitycall安卓支付");
        currentActivity.Call("StarPay");

    }

    void PayFail()
    {
 
        buybtn.enabled = true;
        closeBtn.enabled = true;
        panelBtn.enabled = true;
    }
#pragma warning disable
    void PaySucceed()
    {
        IsBuy=true;
        PlayerPrefs.SetString("IsPay", "Already");
        buybtn.enabled = true;
        closeBtn.enabled = true;
        panelBtn.enabled = true;
    }
#pragma warning restore

}
