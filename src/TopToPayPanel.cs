/*
 * Asks whether to go to the buy panel. Yes hides this panel and shows BuyP; No, the close button
 * and a click on the panel's own Button only hide it.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 高位跳转付费面板
/// </summary>
public class TopToPayPanel : SecondaryPanelBase
{
    private Button yesBtn;
    private Button noBtn;

    /// <summary>
    /// Overrides Awake without calling base, so the base CloseBtnOnClick, which would reopen PartP,
    /// is never hooked. Closing this panel therefore leaves the part menu closed.
    /// </summary>
    protected override void Awake()
    {
        closeBtn = transform.Find("BackgroundImg/CloseBtn").GetComponent<Button>();
        yesBtn = transform.Find("BackgroundImg/YesBtn").GetComponent<Button>();
        noBtn = transform.Find("BackgroundImg/NoBtn").GetComponent<Button>();
        yesBtn.onClick.AddListener(YesBtnOnClick);
        noBtn.onClick.AddListener(NoBtnOnClick);
        closeBtn.onClick.AddListener(NoBtnOnClick);

        panelBtn = GetComponent<Button>();
        if (panelBtn != null)
        {
            panelBtn.onClick.AddListener(NoBtnOnClick);
        }

    }

    private void YesBtnOnClick()
    {
        // This panel is hidden before BuyP is shown, so the lock flag ends true and only BuyP is
        // added to the open list.
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.TopToPayP, false);
        //打开收费面板
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.BuyP, true);
    }
    private void NoBtnOnClick()
    {
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.TopToPayP, false);
    }


}
