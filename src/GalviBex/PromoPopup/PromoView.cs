/*
 * Shows the promo panel, whose cancel and continue buttons forward to actions set by the scene
 * controller. A mouse press outside the panel, detected through PointInView, counts as cancel.
 * Repaint swaps in a localized title mesh, and the panel pops in and slides out through
 * TransitionUtil.
 */
using TalsaVio.Util;
using SolsaRel;
using TallaTo;
using GaldaRio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace GalviBex.PromoPopup {
    /// <summary>
    /// A view that shows two panel options.
    /// </summary>
    public class PromoView : View {

	    #region Nested Classes

	    #endregion

	    #region Constants

	    #endregion

	    #region Events

	    #endregion

	    #region Serialized Fields

	    [Header("Config")]
	    [SerializeField]
	    private TallaTo.LocalizedStringReference m_StringReference;

	    [SerializeField]
	    private TallaTo.LocalizedPrefabReference m_TitleReference;

	    [Header("UI Elements")]
	    [SerializeField]
	    private Button m_CancelButton;

	    [SerializeField]
	    private Button m_ContinueButton;

	    [SerializeField]
	    private Text m_DescriptionText;

	    [SerializeField]
	    private MeshGraphic m_TitleGraphic;

        /// <summary>
        /// Reports whether the pointer is over the panel; Update uses it to turn a press outside
        /// the panel into a cancel.
        /// </summary>
        [SerializeField]
        private PointInView m_PointInPanelView;
        

	    #endregion

	    #region Internal Fields
	    #endregion

	    #region Properties

	    #endregion


	    #region Actions

	    public Action CancelAction { get; set; }

	    public Action ContinueAction { get; set; }

        #endregion
        
        #region Public Methods

        public virtual void Cancel() {
		    Debug.Log("Cacel");
		    if (CancelAction != null) CancelAction();
		    else Debug.Log("Not implemented");
	    }

	    public virtual void Continue() {
		    if (ContinueAction != null) ContinueAction();
		    else Debug.Log("Not implemented");
	    }

        public virtual void AlternateCancel() {
            Debug.LogFormat("Clicked Outisde");
        }
        

        /// <summary>
        /// Loads the localized title prefab and copies the shared mesh of its MeshFilter into the
        /// title graphic; skipped when either one is unassigned.
        /// </summary>
        public override void Repaint() {
		    base.Repaint();
		    if (m_TitleGraphic && m_TitleReference) {
			    m_TitleGraphic.Mesh = m_TitleReference.Load().asset.GetComponent<MeshFilter>().sharedMesh;
		    }
	    }

	    #endregion

	    #region Unity Methods

	    void Start() {
		    if (m_CancelButton) m_CancelButton.onClick.AddListener(Cancel);
		    if (m_ContinueButton) m_ContinueButton.onClick.AddListener(Continue);
	    }

        /// <summary>
        /// Cancels on the first frame the left mouse button is held with the pointer outside the
        /// panel. It then clears pointerEnabled, so later frames with the button still down do not
        /// cancel again.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButton(0) && m_PointInPanelView && m_PointInPanelView.pointerEnabled && !m_PointInPanelView.hasPointer)
            {
                m_PointInPanelView.pointerEnabled = false;
                Cancel();
            }
        }

        #endregion

        #region Transition Action Methods

        public override IEnumerator Appear(bool animated) {
		    return TransitionUtil.PopIn(this, animated);
	    }

	    public override IEnumerator Disappear(bool animated) {
		    return TransitionUtil.SlideOut(this, animated);
	    }

	    #endregion

    }
}
