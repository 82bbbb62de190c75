/*
 * Test setup for a single tile. On Awake it links the child TilePayload to the TileActivator,
 * makes every touch down trigger a tapped activation, and runs the placed activation once.
 */
using UnityEngine;
using SagoTouch;

namespace Town {
    public class TileTester : MonoBehaviour
    {
        private void Awake()
        {
            var activator = GetComponent<TileActivator>();
            activator.Payload = GetComponentInChildren<TilePayload>();

            GetComponent<TouchAreaObserver>().TouchDownDelegate = (x, y) =>
            {
                GetComponent<TileActivator>().TappedActivation(null);
            };
            
            GetComponent<TileActivator>().PlacedActivation(null);
        }
    }
}
