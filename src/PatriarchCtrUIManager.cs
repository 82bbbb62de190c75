/*
 * Acts as the singleton for the promotional overlay UI. Awake stores itself in Instance, keeps its
 * GameObject across scene loads, and finds the main menu button, both part panels and the
 * secondary panels, mapping them by PanelType in PanelDic. The paid state is read from PlayerPrefs
 * under Save.PaySaveTag; once it is set, PartP maps to the unlocked panel and the locked one is
 * destroyed, as Unlock and SetToUnLock also do. Panel scripts call SetPanelShow, which toggles a
 * panel, records it in panelList and swaps the menu button sprite. On Android, Awake also reads
 * the app's package name for other scripts such as PushMgr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 三方导量管理类
/// </summary>
public class PatriarchCtrUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and never cleared, so a later instance's Awake overwrites it.
    /// </summary>
    public static PatriarchCtrUIManager Instance ;

    /// <summary>
    /// 跳转推广游戏 URL
    /// </summary>
    public string push_url = string.Empty;

    /// <summary>
    /// 原始游戏UI是否锁定
    /// </summary>
    private bool isOriginalGameUILock = false;

    /// <summary>
    /// 是否解锁了
    /// </summary>
    private bool isUnLockLevel = false;


    /// <summary>
    /// 更多游戏主按钮 关闭状态图片
    /// </summary>
    public Sprite mainBtnSpOFF;
    /// <summary>
    /// 更多游戏主按钮 开启状态图片
    /// </summary>
    public Sprite mainBtnSpON;
    private GameObject mainMenuBtn;
    private Image MenuBtnImage;
    private Text MenuTexChild;

    /// <summary>
    /// 音乐 开启关闭 状态
    /// </summary>
    public bool Sound_ON_OFF = true;

    private GameObject partPanel1;//没解锁的
    private GameObject partPanel2;//已经解锁的

    /// <summary>
    /// 存储在面板字典,方便管理
    /// </summary>
    private Dictionary<PanelType, GameObject> PanelDic;

    /// <summary>
    /// 存储所有开启的面板类型
    /// </summary>
    private List<PanelType> panelList;

    /// <summary>
    /// 判断是否点击了 更多游戏按钮
    /// </summary>
    public bool isClickPatr = false;

    /// <summary>
    /// Stays empty on other platforms, because only the Android branch of Awake assigns it.
    /// </summary>
    private string m_packageName = string.Empty;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        mainMenuBtn = transform.Find("MainMenuBtn").gameObject;
		partPanel1 = transform.Find("PartTemp/PartPanel1").gameObject;
        partPanel2 = transform.Find("PartTemp/PartPanel2").gameObject;
        mainMenuBtn.GetComponent<Button>().onClick.AddListener(MainMenuBtnOnClick);
        MenuBtnImage = mainMenuBtn.GetComponent<Image>();
        MenuTexChild = mainMenuBtn.GetComponentInChildren<Text>();

        PanelDic = new Dictionary<PanelType, GameObject>();
        PanelDic[PanelType.BuyP] = transform.Find("Secondary/BuyPanel").gameObject;
        PanelDic[PanelType.CallP] = transform.Find("Secondary/CallPanel").gameObject;
        PanelDic[PanelType.EvaluateP] = transform.Find("Secondary/EvaluatePanel").gameObject;
        PanelDic[PanelType.TopToPayP] = transform.Find("Secondary/TopToPayPanel").gameObject;
		PanelDic[PanelType.CDKeyP] = transform.Find("Secondary/CDKeyPanel").gameObject;
        PanelDic[PanelType.SoundP] = transform.Find("Secondary/SoundPanel").gameObject;

        // GetString returns an empty string for a missing key, so a first run falls into the
        // locked branch.
        string isPay = PlayerPrefs.GetString(Save.PaySaveTag);
        if (isPay == Save.PayValue_Already)//之前已经解锁了
        {
            print("已经解锁");
            isUnLockLevel = true;
            PanelDic[PanelType.PartP] = partPanel2;
            // After this, only partPanel2 is reachable through PanelDic as the PartP panel.
            Destroy(partPanel1);
        }
        else//还没解锁
        {
            print("未解锁");
            PanelDic[PanelType.PartP] = partPanel1;
        }
        panelList = new List<PanelType>();



		if (Application.platform == RuntimePlatform.Android)
		{
		// Uses the Java bridge to get the current Activity from UnityPlayer and calls
		// getPackageName on it.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageName = jo.Call<AndroidJavaObject>("getPackageName"); 
		Debug.Log(packageName.Call<string>("toString"));

		m_packageName = packageName.Call<string>("toString"); 
		}


	}

	public string PackageName{
		get{
			return m_packageName; 
		}
	}

    /// <summary>
    /// 解锁关卡
    /// </summary>
    public void Unlock()
    {
		
        PlayerPrefs.SetString(Save.PaySaveTag, Save.PayValue_Already);
        print("解锁");
        isUnLockLevel = true;

        PanelDic[PanelType.PartP] = partPanel2;
        Destroy(partPanel1);
    }

    /// <summary>
    /// 返回是否解锁了
    /// </summary>
    /// <returns></returns>
    public bool GetLockState()
    {
        return isUnLockLevel;
    }

    /// <summary>
    /// 模拟设置解锁(给编辑器使用)
    /// </summary>
    public void SetToUnLock()
    {
        // Performs the same steps as Unlock, without the log line.
        PlayerPrefs.SetString(Save.PaySaveTag, Save.PayValue_Already);
        isUnLockLevel = true;
        PanelDic[PanelType.PartP] = partPanel2;
        Destroy(partPanel1);
    }

    public bool IsLock()
    {
        return isOriginalGameUILock;
    }
    /// <summary>
    /// SetPanelShow overwrites this flag with its isShow argument, so a value set here lasts only
    /// until the next panel change.
    /// </summary>
    public void SetLock(bool islock)
    {
        isOriginalGameUILock = islock;
    }
    public void SetPatrBtnShow(bool isShow)
    {
        // StopAllCoroutines stops every coroutine on this behaviour, including fades started
        // through AlphaShow, so an earlier fade cannot keep writing alpha alongside this one.
        StopAllCoroutines();
        StartCoroutine(alphaShow(MenuBtnImage,MenuTexChild,isShow));
    }

    /// <summary>
    /// 设置面板的显示 面板类型
    /// </summary>
    /// <param name="pType"></param>
    /// <param name="isShow"></param>
    public void SetPanelShow(PanelType pType, bool isShow)
    {
        PanelDic[pType].SetActive(isShow);
        // The flag follows the last call, not the number of open panels: closing one panel clears
        // it even if another is still open.
        isOriginalGameUILock = isShow;
        if (pType == PanelType.PartP && !isShow)
        {
            isClickPatr = false;
        }
        // panelList holds each type at most once, so repeated show calls do not stack and a single
        // hide removes the type.
        if (isShow)
        {
            if (!panelList.Contains(pType))
            {
                panelList.Add(pType);
            }
        }
        else
        {
            if (panelList.Contains(pType))
            {
                panelList.Remove(pType);
            }
        }
        // Shows ON while any panel is listed. For example, show BuyP and then hide BuyP: the count
        // returns to 0 and the OFF sprite is set.
        MenuBtnImage.sprite = panelList.Count == 0 ? mainBtnSpOFF : mainBtnSpON;
    }

    private void MainMenuBtnOnClick()
    {
         SetPanelShow(PanelType.PartP, true);
        isClickPatr = true;
    }


    /// <summary>
    /// 显示跳过收费面板
    /// </summary>
    public void ShowSkipPayTop()
    {
        SetPanelShow(PanelType.TopToPayP,true);
    }

    public void AlphaShow(Image img,Text tex,bool isShow)
    {
       StartCoroutine(alphaShow(img,tex, isShow));


    }
    /// <summary>
    /// Steps image and text alpha by 0.15 every 0.03 s. Showing starts at 0 and ends after 7 steps
    /// at about 1.05. Hiding starts at 1 and ends after 7 steps at about -0.05, then deactivates
    /// the image's GameObject.
    /// </summary>
    private IEnumerator alphaShow(Image img, Text tex,bool isShow)
    {
        Button btn = null;
        if (!img)
        {
            yield break;
        }
        btn = img.gameObject.GetComponent<Button>();
        if (isShow)
        {          
            img.gameObject.SetActive(true); 
            if (btn)
            {
                btn.enabled = true;
            } 

        }
        else
        {            
            // Disabling the Button before fading out stops it from reacting to clicks during the
            // fade.
            if (btn)
            {
                btn.enabled = false;
            } 
        }
        // The start value ignores the current alpha, so an interrupted fade restarts from fully
        // hidden or fully shown.
        float alpha = isShow ? 0 : 1;
        Color imgC = img.color;
        Color texC = tex.color;
        while (true)
        {
            print(img.color.a);
           alpha += isShow ? 0.15f: -0.15f;
            imgC.a = alpha;
            texC.a = alpha;
            if (img != null)
            {
                img.color = imgC; 
            }
            if (tex != null)
            {
                tex.color = texC;
            }
            if (alpha >= 1||alpha<=0)
            {
                break;
            }
            yield return new WaitForSeconds(0.03f);
        }
        // Only hiding deactivates the object; showing activated it before the loop so that the
        // fade is visible.
        if (!isShow)
        {
            if (img != null)
            {
                img.gameObject.SetActive(false);
            } 
        }
        
    }

}
