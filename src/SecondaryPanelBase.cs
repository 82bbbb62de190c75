/*
 * Serves as the base for secondary panels. Awake hooks the close button under BackgroundImg, and
 * the panel's own Button if present, to CloseBtnOnClick, which hides this panel through the
 * manager and reopens the PartP menu.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 非分部面板的基类
/// </summary>
public class SecondaryPanelBase : MonoBehaviour
{
    protected Button closeBtn;
    protected Button panelBtn;
    /// <summary>
    /// Must be the key this panel is stored under in the manager's PanelDic, or closing hides a
    /// different panel.
    /// </summary>
    public PanelType panelType;
    protected virtual void Awake()
    {
        closeBtn = transform.Find("BackgroundImg/CloseBtn").GetComponent<Button>();
        panelBtn = GetComponent<Button>();
        closeBtn.onClick.AddListener(CloseBtnOnClick);
        if (panelBtn != null)
        {
            panelBtn.onClick.AddListener(CloseBtnOnClick);
        }

        
    }

    /// <summary>
    /// 允许重写
    /// </summary>
    protected virtual void CloseBtnOnClick()
    {
        PatriarchCtrUIManager.Instance.SetPanelShow(panelType,false);
        PatriarchCtrUIManager.Instance.SetPanelShow(PanelType.PartP,true);
    }
}
