/*
 * Records whether the pointer is over this UI element through the event system's enter and exit
 * callbacks; pointerEnabled is a flag that PromoView clears once it has acted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace GalviBex.PromoPopup
{
    public class PointInView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [System.NonSerialized]
        public bool hasPointer = false;

        [System.NonSerialized]
        public bool pointerEnabled = true;

        public void OnPointerEnter(PointerEventData eventData)
        {
            hasPointer = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            hasPointer = false;
        }

    }
}
