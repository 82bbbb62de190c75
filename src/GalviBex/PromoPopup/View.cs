using System.Collections;
using UnityEngine;

namespace GalviBex.PromoPopup {
    /// <summary>
    /// A screen of the promo pop-up: a CanvasGroup on a canvas, that can repaint itself and
    /// animate in and out. By default it fades; see TransitionUtil.
    /// </summary>
    public class View : MonoBehaviour {

        #region Internal Fields

        [System.NonSerialized]
        private Canvas m_Canvas;

        [System.NonSerialized]
        private CanvasGroup m_Group;

        [System.NonSerialized]
        private Transform m_Transform;

        #endregion

        #region Properties

        public Canvas Canvas {
            get { return m_Canvas = m_Canvas ?? GetComponentInParent<Canvas>(); }
        }

        public CanvasGroup Group {
            get { return m_Group = m_Group ?? GetComponent<CanvasGroup>(); }
        }

        public Transform Transform {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        #endregion

        #region Public Methods

        public virtual void Repaint() {
        }

        public virtual IEnumerator Appear(bool animated) {
            return TransitionUtil.FadeIn(this, animated);
        }

        public virtual IEnumerator Disappear(bool animated) {
            return TransitionUtil.FadeOut(this, animated);
        }

        #endregion
    }
}
