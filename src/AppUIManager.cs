/*
 * Drives a clickable promo icon. On start it plays an animation and shows the first texture,
 * pushing the matching URL to PatriarchCtrUIManager. Clicks are accepted only half a second later.
 * A mouse-up is ignored while PatriarchCtrUIManager reports a lock or before that delay ends.
 * Otherwise it hides the patriarch button, shows Panel and asks SceneNavigator to fade to
 * NextScene.
 */
using SagoNavigation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppUIManager : MonoBehaviour
{
    public static AppUIManager Instance;

    /// <summary>
    /// A non-empty Guid on the promo controller's forced scene overrides the serialized
    /// m_NextScene.
    /// </summary>
    SagoCore.Scenes.SceneReference NextScene
    {
        get
        {
            return string.IsNullOrEmpty(GalviBex.PromoPopup.PromoSceneController.ForcedNextScene.Guid)
                    ? m_NextScene
                    : GalviBex.PromoPopup.PromoSceneController.ForcedNextScene;
        }
    }
    [SerializeField]
    SagoCore.Scenes.SceneReference m_NextScene;
    Animation anim;
    Material mate;
    public Texture[] texture;
    public string[] pushUrl;
    int index;
    public GameObject Panel;

    public bool isReady;

    /// <summary>
    /// Set in the constructor rather than Awake, so Instance is assigned whenever Unity constructs
    /// the component.
    /// </summary>
    public AppUIManager()
    {
        Instance = this;
    }

    void Awake()
    {
        anim = GetComponent<Animation>();
        // The shared material is edited, so every renderer using it shows the changed texture.
        mate = GetComponent<MeshRenderer>().sharedMaterial;
    }

    void Start()
    {
        anim.Play("PushAnimation");
        StartCoroutine(GetReady());
        ChangeIcon();
    }

    public  void ChangeIcon()
    {
        // pushUrl is indexed alongside texture, so it needs at least as many entries.
        mate.mainTexture = texture[index];
        if(PatriarchCtrUIManager.Instance)
        PatriarchCtrUIManager.Instance.push_url = pushUrl[index];
        index++;
        // Wraps around: with three textures, index goes 0, 1, 2, 0.
        if (index >= texture.Length) index = 0;
    }

    void OnMouseUp()
    {
        
        if (PatriarchCtrUIManager.Instance)
        {
            Debug.Log("AASDWDW11"+PatriarchCtrUIManager.Instance);
            Debug.Log("AASDWDW" + isReady);
            if (PatriarchCtrUIManager.Instance.IsLock()|| !isReady)
            {
                Debug.Log("AASDWDW" + isReady);
                return;
            }
        }

        if (PatriarchCtrUIManager.Instance)
        {
            PatriarchCtrUIManager.Instance.SetPatrBtnShow(false);
        }
       
        Panel.SetActive(true);
         
        NavigateToNextScene();
    }


    private void NavigateToNextScene()
    {
        if (SceneNavigator.Instance)
        {
            SceneNavigator.Instance.NavigateToScene(this.NextScene,FadeTransition.Create(),FadeTransition.Create(),null,true,true);
        }
    }

    IEnumerator GetReady()
    {
        // Until this delay elapses, OnMouseUp returns early whenever PatriarchCtrUIManager exists.
        yield return new WaitForSeconds(0.5f);
        isReady = true;
    }
}
