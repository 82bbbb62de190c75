/*
 * Runs the promo popup scene: after the scene transitions in, it shows the promo view, and every
 * exit path hides the current view and then navigates to the next scene. Declining the promo logs
 * a "No" result and leaves. Accepting logs "Yes", turns the promo off for later launches and shows
 * the parental-lock view. Passing the lock opens the remotely configured promo URL before leaving;
 * cancelling it leaves directly. m_IsBusy is set around each view change so that a second tap
 * during a transition is ignored.
 */
using TalsaVio;
using TalsaVio.Analytics;
using SagoCore.Scenes;
using SagoNavigation;
using TallaTo;
using WellaNia;
using RenvoLia;
using GaldaRio;
using System;
using System.Collections;

using System.Collections.Generic;


using UnityEngine;

namespace GalviBex.PromoPopup {
    public class PromoSceneController : SceneController {
        private const string PromoImpressionEventName = "App Promo Impression";
        private const string PromoOutboundStatusEventName = "App Promo Result";
        private const string PromoEventParameterSource = "Source";
        private const string PromoEventParameterDestination = "Destination";
        private const string PromoEventParameterStatus = "Status";
        #region Nested Classes
        #endregion

        #region Events
        #endregion

        #region Constants
        #endregion

        #region Static Properties
        public static SceneReference ForcedNextScene { get; set; }
        #endregion

        #region Serialized Fields

        /// <summary>
        /// True while a view transition started by this controller is running; each listener method
        /// does nothing while it is set.
        /// </summary>
        [NonSerialized]
        private bool m_IsBusy;
        [SerializeField]
        private AgeVerificationParentalLockView m_ParentalLockView;

        [SerializeField]
        private PromoView m_PromoView;

        [SerializeField]
        private SceneReference m_NextScene;

        #endregion

        #region Internal Fields

        /// <summary>
        /// The view currently shown, or null; GoToView hides it before showing the next one.
        /// </summary>
        [NonSerialized]
        private View m_View;
        #endregion

        /// <summary>
        /// ForcedNextScene takes priority whenever its Guid is non-empty.
        /// </summary>
        private SceneReference NextScene
        {
            get { return String.IsNullOrEmpty(ForcedNextScene.Guid) ? m_NextScene : ForcedNextScene; }
        }
        [System.NonSerialized]
        private string m_AppSourceName;
        /// <summary>
        /// Resolves the analytics name once and caches it, falling back to "Unknown" when the
        /// active platform has no product info.
        /// </summary>
        private string AppSourceName
        {
            get
            {
                var productInfo = PlatformUtil.GetSettings<ProductInfo>(PlatformUtil.ActivePlatform);
                m_AppSourceName = m_AppSourceName ?? (productInfo != null ? productInfo.AnalyticsName : "Unknown");
                return m_AppSourceName;
            }
        }
        

        #region Unity Methods

        /// <summary>
        /// Hides a button owned by the singleton UI manager while this scene is loaded, when that
        /// manager exists.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            if (PatriarchCtrUIManager.Instance != null)
            {
                PatriarchCtrUIManager.Instance.SetPatrBtnShow(false);
                print("按钮消失");
            }
        }

        #endregion

        #region Scene Methods

        /// <summary>
        /// Wires the views' callbacks before the scene becomes visible, so no button can fire with
        /// a null action.
        /// </summary>
        public override void OnSceneWillTransitionIn(SceneController sceneController, SceneTransition transition) {
            // Initial state
            print("aaaaaaaa1");
            base.OnSceneWillTransitionIn(sceneController, transition);
            print("aaaaaaaa");

            // Private State
            m_ParentalLockView.CancelAction = OnParentalLockCancel;
            m_ParentalLockView.FailAction = OnParentalLockFail;
            m_ParentalLockView.PassAction = OnParentalLockPass;
            m_PromoView.CancelAction = OnPromoCancel;
            m_PromoView.ContinueAction = OnPromoContinue;

            // UI
            m_ParentalLockView.Repaint();
        }

        public override void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition) {
            // Initial state
            base.OnSceneDidTransitionIn(sceneController, transition);

            // Busy is cleared only after the promo view has finished appearing and the impression
            // has been tracked.
            SetBusy();
            StartCoroutine(GoToView(m_PromoView, true, delegate {
                TrackPopupImpression();
                SetNotBusy();
            }));
        }

        #endregion

        #region Listener Methods

		void OnParentalLockCancel() {
            print(m_IsBusy);
            if (!m_IsBusy)
            {
                SetBusy();
                StartCoroutine(GoToView(null, true, NavigateToNextScene));
            }
        }

        void OnParentalLockFail() {
        }
        
        /// <summary>
        /// Opens the promo link only after the lock view has finished hiding, then leaves the
        /// scene; busy stays set because the scene is being replaced.
        /// </summary>
        void OnParentalLockPass() {
            if (!m_IsBusy)
            {
                SetBusy();
                StartCoroutine(GoToView(null, true, delegate {
                    Application.OpenURL(TalsaVioRemoteSettings.PromoPopupUrl);
                    NavigateToNextScene();
                }));
            }
        }

        void OnPromoCancel() {
            if (!m_IsBusy)
            {
                SetBusy();
                TrackOutboundLinkStatus(false);
                StartCoroutine(GoToView(null, true, delegate {
                    NavigateToNextScene();
                }));
            }
		}

        /// <summary>
        /// Disables the promo for future launches before the age check, then shows the lock view
        /// and clears busy so its buttons can act.
        /// </summary>
        void OnPromoContinue() {
            if (!m_IsBusy) {
                SetBusy();
                TrackOutboundLinkStatus(true);
                PromoUtil.PromoEnabled = false;
                StartCoroutine(GoToView(m_ParentalLockView, true, SetNotBusy));
            }
		}
        #endregion

        #region Utility Methods

        /// <summary>
        /// Runs the outgoing view's Disappear to completion, then activates the incoming view and
        /// runs its Appear, then calls block. Passing null as view only hides the current one.
        /// </summary>
        private IEnumerator GoToView(View view, bool animated, Action block) {
            if (m_View) {
                yield return StartCoroutine(m_View.Disappear(animated));
            }
            m_View = view;
            if (m_View) {
                m_View.gameObject.SetActive(true);
                yield return StartCoroutine(m_View.Appear(animated));
            }
            if (block != null) block();
        }

        /// <summary>
        /// Fades out to NextScene; does nothing when no navigator instance exists.
        /// </summary>
        private void NavigateToNextScene() {
            if (SceneNavigator.Instance) {
                SceneNavigator.Instance.NavigateToScene(NextScene, FadeTransition.Create(), FadeTransition.Create(), null, true, true);
            }
        }

        private void SetBusy() {
            m_IsBusy = true;
        }

        private void SetNotBusy() {
            m_IsBusy = false;
        }

        private void TrackPopupImpression() {
            string sourceName = null;
            var productInfo = PlatformUtil.GetSettings<ProductInfo>(PlatformUtil.ActivePlatform);
            if (productInfo) {
                sourceName = productInfo.AnalyticsName;
            }
            else {
                sourceName = "Unknown";
            }

            var eventParameters = new Dictionary<string, object>();
            eventParameters.Add(PromoEventParameterSource, AppSourceName);
            eventParameters.Add(PromoEventParameterDestination, "World");
            AnalyticsController.TrackEvent(PromoImpressionEventName,
                        eventParameters);
        }

        /// <summary>
        /// Status is "Yes" when the user continued past the promo and "No" when they cancelled it.
        /// </summary>
        private void TrackOutboundLinkStatus(bool isSuccessful) {

            var eventParameters = new Dictionary<string, object>();
            eventParameters.Add(PromoEventParameterSource, AppSourceName);
            eventParameters.Add(PromoEventParameterDestination, "World");
            eventParameters.Add(PromoEventParameterStatus, isSuccessful ? "Yes" : "No");
            AnalyticsController.TrackEvent(PromoOutboundStatusEventName,
                eventParameters);
        }
        #endregion
    }
}
