// Stand-in for the SagoTouch library (also imported as CalterelTouch): touch areas that receive
// the touches of the one TouchDispatcher.
using UnityEngine;

namespace SagoTouch
{
    public class TouchArea : MonoBehaviour
    {
        public Camera Camera;
    }
}
