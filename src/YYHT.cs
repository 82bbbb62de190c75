/*
 * In Awake it records itself as instance and asks the Android activity for a package name.
 * SetPackageName stores that name when it is called back. Every frame, page is hidden while an
 * active object named 01_button:home exists and shown otherwise.
 */
using UnityEngine;

public class YYHT : MonoBehaviour
{
    public GameObject page;
    public string packageName;

    public static YYHT instance;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        Debug.Log ("请求包名");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("getYYPackageName");
    }
    public void SetPackageName(string name){
        packageName = name;
    }
    // Update is called once per frame
    void Update()
    {
        if (GameObject.Find("01_button:home") != null)
        {
            page.SetActive(false);
        }
        else
        {
            page.SetActive(true);
        }
    }
}
