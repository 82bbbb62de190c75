// Stand-in for the SagoNavigation library (formerly imported as CalterelNavigation): one
// SceneNavigator that leaves the current scene through a transition, unloads it, builds the next
// one through SceneManager, and calls the scene controllers' transition methods in order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SagoCore.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SagoNavigation
{
    public abstract class SceneController : MonoBehaviour
    {
        protected virtual void Awake() { }
        public virtual void OnSceneWillTransitionIn(SceneController sceneController, SceneTransition transition) { }
        public virtual void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition) { }
    }

    /// <summary>Covers the screen before a scene is left, and uncovers it once the next is in.</summary>
    public abstract class SceneTransition : MonoBehaviour
    {
        public abstract IEnumerator TransitionOut();
        public abstract IEnumerator TransitionIn();
    }

    public class FadeTransition : SceneTransition
    {
        public float Duration = 0.25f;
        public CanvasGroup Group;

        public static FadeTransition Create()
        {
            var go = new GameObject("FadeTransition", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
            DontDestroyOnLoad(go);
            var fade = go.AddComponent<FadeTransition>();
            fade.Group = go.GetComponent<CanvasGroup>();
            fade.Group.alpha = 0f;
            return fade;
        }

        public override IEnumerator TransitionOut() => Fade(0f, 1f);
        public override IEnumerator TransitionIn() => Fade(1f, 0f);

        IEnumerator Fade(float from, float to)
        {
            for (float t = 0f; t < Duration; t += Time.deltaTime)
            {
                Group.alpha = Mathf.Lerp(from, to, t / Duration);
                yield return null;
            }
            Group.alpha = to;
        }
    }

    public class LoadingIndicator : MonoBehaviour { }

    public class SceneNavigator : MonoBehaviour
    {
        /// <summary>The build index of each scene Guid; the start fills it.</summary>
        public static readonly Dictionary<string, int> BuildIndexes = new Dictionary<string, int>();

        public static SceneNavigator Instance { get; private set; }

        public bool IsBusy { get; private set; }

        public event Action<SceneController, SceneTransition> OnSceneWillTransitionOut;
        public event Action<SceneController, SceneTransition> OnSceneWillTransitionIn;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Ignored while a navigation runs. The current scene is always unloaded.</summary>
        public void NavigateToScene(SceneReference sceneReference, SceneTransition transitionOut, SceneTransition transitionIn,
            LoadingIndicator progressIndicator, bool unloadCurrentScene, bool unloadUnusedAssets)
        {
            if (IsBusy)
            {
                Debug.LogWarning("SceneNavigator is busy");
                return;
            }
            if (sceneReference.Guid == null || !BuildIndexes.TryGetValue(sceneReference.Guid, out int index))
            {
                Debug.LogError($"SceneNavigator: no scene for guid '{sceneReference.Guid}'");
                return;
            }
            IsBusy = true;
            StartCoroutine(Navigate(index, transitionOut, transitionIn));
        }

        static SceneController CurrentController() =>
            Engine.SceneRoots().Select(r => r.GetComponentInChildren<SceneController>()).FirstOrDefault(c => c != null);

        IEnumerator Navigate(int index, SceneTransition transitionOut, SceneTransition transitionIn)
        {
            var current = CurrentController();
            OnSceneWillTransitionOut?.Invoke(current, transitionOut);
            if (transitionOut) yield return StartCoroutine(transitionOut.TransitionOut());

            SceneManager.LoadScene(index);
            yield return null;

            var next = CurrentController();
            if (next) next.OnSceneWillTransitionIn(next, transitionIn);
            OnSceneWillTransitionIn?.Invoke(next, transitionIn);
            if (transitionOut) Destroy(transitionOut.gameObject);
            if (transitionIn)
            {
                transitionIn.GetComponent<CanvasGroup>().alpha = 1f;
                yield return StartCoroutine(transitionIn.TransitionIn());
                Destroy(transitionIn.gameObject);
            }
            IsBusy = false;
            if (next) next.OnSceneDidTransitionIn(next, transitionIn);
        }
    }
}
