/*
 * Wires the main part-menu panel's buttons. Awake finds six child buttons under BackgroundImg and
 * hooks each to a handler. Every handler except close hides this panel's GameObject and asks
 * PatriarchCtrUIManager.Instance to show one secondary panel. Close, and a click on the panel's
 * own Button if there is one, hides PartP through the manager, which also updates its open-panel
 * list.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// 分部面板 游戏主界面面板  三方推广主界面面板
/// </summary>
public class PartPanel : MonoBehaviour
{
    private Button buyBtn;
    private Button callBtn;
    private Button soundBtn;
    private Button evaluateBtn;
    private Button cdkeyBtn;
    private Button closeBtn;
    protected Button panelBtn;
    private void Awake()
    {
        
        // Each path must exist under this object; if Find returns null, the GetComponent call
        // throws a NullReferenceException.
        buyBtn = transform.Find("BackgroundImg/BuyBtn").GetComponent<Button>();
        callBtn = transform.Find("BackgroundImg/CallBtn").GetComponent<Button>();
        soundBtn = transform.Find("BackgroundImg/SoundBtn").GetComponent<Button>();
        evaluateBtn = transform.Find("BackgroundImg/EvaluateBtn").GetComponent<Button>();
        cdkeyBtn = transform.Find("BackgroundImg/CDKeyBtn").GetComponent<Button>();
        closeBtn = transform.Find("BackgroundImg/CloseBtn").GetComponent<Button>();
        buyBtn.onClick.AddListener(BuyBtnOnClick);
        callBtn.onClick.AddListener(CallBtnOnClick);
        soundBtn.onClick.AddListener(SoundBtnOnClick);
        evaluateBtn.onClick.AddListener(EvaluateBtnOnClick);
        cdkeyBtn.onClick.AddListener(CdkBtnOnClick);
        closeBtn.onClick.AddListener(CloseBtnOnClick);

        // A Button on the panel root is optional; when present, clicking it behaves like the close
        // button.
        panelBtn = GetComponent<Button>();
        if (panelBtn != null)
        {
            panelBtn.onClick.AddListener(CloseBtnOnClick);
        }
    }

    private void BuyBtnOnClick()
    {
        // The panel is deactivated directly rather than through SetPanelShow, so PartP stays in
        // the manager's open-panel list and the menu button keeps its ON sprite.
        gameObject.SetActive(false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.BuyP,true);
    }
    private void CallBtnOnClick()
    {
        gameObject.SetActive(false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.CallP,true);
    }
    private void SoundBtnOnClick()
    {
        gameObject.SetActive(false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.SoundP,true);
    }
    private void EvaluateBtnOnClick()
    {
        gameObject.SetActive(false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.EvaluateP,true);
    }
    private void CloseBtnOnClick()
    {
        // Going through the manager removes PartP from its open-panel list and resets isClickPatr.
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.PartP,false);
    }
    private void CdkBtnOnClick()
    {
        gameObject.SetActive(false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.CDKeyP,true);
    }

}
