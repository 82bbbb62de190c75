/*
 * Deactivates its own GameObject on Awake unless the package name held by PatriarchCtrUIManager
 * contains "huawei".
 */
using UnityEngine;

/// <summary>
/// 推送是否显示
/// </summary>
public class PushMgr : MonoBehaviour
{
    void Awake(){
		print ("1234:" + PatriarchCtrUIManager.Instance.PackageName); 
		if (!PatriarchCtrUIManager.Instance.PackageName.Contains ("huawei")) {
			gameObject.SetActive (false); 		
		}

    }
}
