/*
 * Splash logo fade. Starting transparent, alpha rises by 0.1 every 0.05 seconds until it reaches
 * 1. The logo then holds for 1.5 seconds and fades out the same way. After that, the scene at
 * build index 1 loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoCtrl : MonoBehaviour
{
    Image logoImage;

    public delegate void Fun ();

    public Fun InitGame;

    Color tempColor;

    void Awake()
    {
        logoImage = transform.Find("LogoImg").GetComponent<Image>();
        tempColor = logoImage.color;
        tempColor.a = 0f;
        logoImage.color = tempColor;
        StartCoroutine(ShowLogo());
    }

    IEnumerator ShowLogo()
    {
        while (tempColor.a < 1)
        {
            tempColor.a += 0.1f;
            logoImage.color = tempColor;
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1.5f);

        while (tempColor.a >0)
        {
            tempColor.a -= 0.1f;
            logoImage.color = tempColor;
            yield return new WaitForSeconds(0.05f);
        }
        SceneManager.LoadScene(1);
    }

}
