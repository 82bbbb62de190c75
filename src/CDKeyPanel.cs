/*
 * Redeem-code panel: reads a code from its input field, checks it and posts it as JSON through
 * HttpHandler. The reply is shown as tip text. isConvertOver allows one submission per edit of the
 * input. Editing the field or ClearShowTex resets it, but the HTTP callback does not.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CDKeyPanel : SecondaryPanelBase
{

    InputField cdkInput;

    Button yesBtn;

    Text tipTex;

    bool isConvertOver=true;



    protected override void Awake()
    {
        base.Awake();

        cdkInput= transform.Find("BackgroundImg/CDKeyInput").GetComponent<InputField>();
        yesBtn = transform.Find("BackgroundImg/YesBtn").GetComponent<Button>();
        tipTex = transform.Find("BackgroundImg/TipTex").GetComponent<Text>();

        // Any edit clears the tip and allows a new submission.
        cdkInput.onValueChanged.AddListener(a => 
            {
                SetTipTex(string.Empty);
                isConvertOver = true; });

        yesBtn.onClick.AddListener(YesBtnOnClick);
    }

    protected override void CloseBtnOnClick()
    {
        base.CloseBtnOnClick();
        ClearShowTex();
    }

    protected void YesBtnOnClick()
    {
        // Already unlocked: there is nothing to redeem, so the panel just closes.
        if (PatriarchCtrUIManager.Instance.GetLockState())
        {
            CloseBtnOnClick();
            return;
        }
        Convert();
    }

    private void SetTipTex(string tip)
    {
        tipTex.text = tip;
    }

    private string GetInputTex()
    {
        return cdkInput.text;
    }

    public void ClearShowTex()
    {
        SetTipTex(string.Empty);
        cdkInput.text= string.Empty;
        isConvertOver = true;
    }

    private void Convert()
    {
        //请求兑换
        if (!isConvertOver) return;
        isConvertOver = false;
        if (string.IsNullOrEmpty( GetInputTex()))
        {
            SetTipTex("请输入兑换码！");
            return;
        }
        // Exactly seven characters: "ABC1234" passes, "ABC123" is rejected.
        if (GetInputTex().Length != 7)
        {
            SetTipTex("兑换码格式有误");
            return;
        }

        var codeMsg = new Redeemcode()
        {
            gameId = "14",
            clientId = "1",
            code = GetInputTex()
        };
        string body = JsonUtility.ToJson(codeMsg);

        Debug.Log(body);

        List<HttpItem> httpItems = new List<HttpItem>();
        // The JSON body is sent as the raw bytes of a single HttpItem.
        httpItems.Add(new HttpItem(null,null, Encoding.UTF8.GetBytes(body)));

        HttpHandler.GettInstance().ReqMsg(EMsgType.redeemcode, CallBack, null,httpItems,true);
    }

    public void CallBack(bool isok, string mag)
    {
        if(isok)
        {
            PatriarchCtrUIManager.Instance.SetToUnLock();
            SetTipTex("兑换成功:游戏已解锁");
        }
        else
        {
            // A null message falls back to a generic failure tip.
            if (mag!=null)
            {
                SetTipTex(mag);
            }
            else
            {
                SetTipTex("兑换失败");
            }
        } 
    }


}
