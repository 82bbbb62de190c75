using UnityEngine;

using SagoNavigation;

namespace TalsaVio.Depth
{
    /// <summary>
    /// Registering as a helper class controls the operation of the Layer when CalterelNavigator is present.
    /// The behaviors are:
    /// - Disable register when CalterelNavigator is present.
    ///   Layers must be a root child in the Layer.cs MonoBehavior.
    ///   This way there is only one cascading, root Layer tree that should exist in one hierarchy.
    /// - Show/hide the Layers when a new scene is loaded into CalterelNavigator.
    /// - Manage registration with CalterelNavigator events.
    ///
    /// You must include this class as a script in the scene root where all Layers must be a child.
    ///
    /// Setting:
    /// Need to include this class in a root GameObject, inside a scene.
    /// Layers must be a root child in the Layer.cs MonoBehavior.
    /// You must assign the object to assign the main parent Layer.
    /// The Reset() method can set it for you.
    /// </summary>
    public class LayerRootHelper : MonoBehaviour
    {
        [Tooltip("Probably only one, in your Layers object")]
        [SerializeField] private Layer[] m_RootLayers;
        private SceneController m_SceneController;

        // Layer.cs uses this static class/configure method for setting MonoBehavior.ExecuteInEditMode()
        public static void OnProjectNavigatorWillActivateContent()
        {
            // The flag is static and shared by every Layer, so these hooks switch registration for
            // all scenes at once.
            Layer.IsLayerRegistrationDisabled = true;
        }
        // Layer.cs uses this static class/configure method for setting MonoBehavior.ExecuteInEditMode()
        public static void OnProjectNavigatorDidDeactivateContent()
        {
            Layer.IsLayerRegistrationDisabled = false;
        }
        /// <summary>
        /// Unity editor Reset hook. It picks the Layer on a root child named Layers and leaves the
        /// array unchanged if none is found.
        /// </summary>
        public void Reset()
        {
            var layersObject = base.transform.root.Find("Layers");
            if (layersObject)
            {
                var layer = layersObject.GetComponent<Layer>();
                if (layer)
                {
                    m_RootLayers = new Layer[] { layer };
                }
            }
        }

        private void Awake()
        {
            // Subscribing before the busy check lets this scene's own transition-in event
            // re-enable updates that were disabled below.
            Register();

            // A scene loaded while the navigator is busy keeps registration off until its
            // transition in.
            if (SceneNavigator.Instance && SceneNavigator.Instance.IsBusy)
            {
				DisableCascadingUpdates();
            }
        }

        private void OnDestroy()
        {
            Deregister();
        }

        private SceneController SceneController
        {
            get
            {
                // Cached lazily. Unity's null check repeats the lookup if the cached controller
                // was destroyed.
                if (!m_SceneController)
                {
                    m_SceneController = GetComponentInParent<SceneController>();
                }

                return m_SceneController;
            }
        }

        private void Register()
        {
            // Removing first keeps handlers from being added twice if Register runs again.
            Deregister();

            if (SceneNavigator.Instance)
            {
                SceneNavigator.Instance.OnSceneWillTransitionOut += OnSceneWillTransitionOut;
                SceneNavigator.Instance.OnSceneWillTransitionIn += OnSceneWillTransitionIn;
            }
        }

        private void Deregister()
        {
            if (SceneNavigator.Instance)
            {
                SceneNavigator.Instance.OnSceneWillTransitionOut -= OnSceneWillTransitionOut;
                SceneNavigator.Instance.OnSceneWillTransitionIn -= OnSceneWillTransitionIn;
            }
        }

        private void OnSceneWillTransitionOut(SceneController sceneController, SceneTransition sceneTransition)
        {
            // These events fire for every scene, and only the scene containing this helper reacts.
            if (SceneController == sceneController)
            {
                DisableCascadingUpdates();
            }

            // Presently there are no animated or manual-set-overridden properties that need to reset back to their values from before the transition.
        }

        private void OnSceneWillTransitionIn(SceneController sceneController, SceneTransition sceneTransition)
        {
            if (SceneController == sceneController)
            {
                EnableCascadingUpdates();
            }
        }

        private void DisableCascadingUpdates()
        {
            Layer.IsLayerRegistrationDisabled = true;
        }

        private void EnableCascadingUpdates()
        {
            // Re-enabling Layer registration for this CalterelNavigator content
            // Refreshing the layers' GameObject.activeInHierarchy to assign the correct initial canvas alpha
            // When not using LayerFader this means immediately displaying the layers before the scene transition is complete

            if (Layer.IsLayerRegistrationDisabled)
            {
                Layer.IsLayerRegistrationDisabled = false;
                foreach (var rootLayer in m_RootLayers)
                {
                    // Empty entries in the serialized array are skipped.
                    if (rootLayer)
                    {
                        Layer.RefreshTree(rootLayer);
                    }
                }
            }
        }
    }
}
