/*
 * Sound toggle panel. Awake restores the toggle from the PlayerPrefs int "Sound", where 0 means
 * on, and ToggleChange pauses or resumes AudioListener and saves the new state.
 */
using UnityEngine.UI;
using SagoAudio;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 声音设置面板
/// </summary>
public class SoundPanel : SecondaryPanelBase
{
    private Toggle soundTog;

    ///音频管理器
    private GameObject audioManager;
    //声音管理器 相关脚本
    private AudioManager auMaScript;
    private float volume;
    protected override void Awake()
    {
        base.Awake();
        soundTog = transform.Find("BackgroundImg/Toggle").GetComponent<Toggle>();
        soundTog.onValueChanged.AddListener(ToggleChange);
        //获取声音存储的状态
        int value = PlayerPrefs.GetInt("Sound");
        // A missing key reads as 0, so sound starts on. Because the listener is already attached,
        // setting isOn runs ToggleChange when the stored state differs from the toggle's current
        // state.
        soundTog.isOn = value == 0 ? true : false;

    }

    public void ToggleChange(bool isCheck)
    {
        // The AudioManager lookup is done lazily, on the first change only.
        if (audioManager == null)
        {
            audioManager = GameObject.Find("AudioManager");
            auMaScript = AudioManager.Instance;
            volume = auMaScript.Volume;
        }
       AudioListener.pause = isCheck==true ? false:true;
        PlayerPrefs.SetInt("Sound", isCheck == true ? 0 : 1);
        print("声音" + PatriarchCtrUIManager.Instance.Sound_ON_OFF);
    }
}
