/*
 * Attaches no behaviour: its Start and Update methods have empty bodies.
 */
using SagoUtils;
using SagoTouch;
using UnityEngine;

namespace Town
{
    public class DecorationCollection : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
