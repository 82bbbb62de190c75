using UnityEngine;

/// <summary>
/// 推送是否显示
/// </summary>
public class PushMgr : MonoBehaviour
{
    void Awake(){
		print ("1234:" + PatriarchCtrUIManager.Instance.PageName); 
		if (!PatriarchCtrUIManager.Instance.PageName.Contains ("huawei")) {
			gameObject.SetActive (false); 		
		}

    }
}
