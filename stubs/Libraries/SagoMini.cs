// Stand-in for the home button of the publisher's hub: pressing it tells its listeners, then
// leaves for the hub app, which is outside this game (the device stand-in logs it).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SagoMini
{
    public class ProjectHomeButtonHandler : MonoBehaviour
    {
        public Action OnWillNavigateToProject;
        public Button HomeButton;

        void Awake()
        {
            if (HomeButton) HomeButton.onClick.AddListener(NavigateToProject);
        }

        public void NavigateToProject()
        {
            OnWillNavigateToProject?.Invoke();
            Debug.Log("[device] open the hub app");
        }
    }
}
