/*
 * Forwards tile events to every ITileActivation that Payload collects. Placement is forwarded at
 * most once until ResetActivation is called, and only while this object is active in the
 * hierarchy. Taps and deactivation are forwarded every time. All three do nothing when Payload is
 * null.
 */
namespace Town {
    using System.Collections;
    using SagoCore;
    using SagoCore.Tilemaps;
    using UnityEngine;

    public class TileActivator : MonoBehaviour {
        private TilePayload m_Payload;

        public TilePayload Payload { get; set; }

        private bool HasActivated { get; set; }

        public void ResetActivation() {
            HasActivated = false;
        }

        public void PlacedActivation(Tile tile) {
            // HasActivated is set only after forwarding, so a call skipped for inactivity or a
            // missing payload can still fire later.
            if (HasActivated) { return; }

            if (!gameObject.activeInHierarchy) { return; }

            if (Payload == null) { return; }

            foreach (ITileActivation behaviour in Payload.ITilesActivations) { behaviour.PlacedActivation(tile); }

            HasActivated = true;
        }

        public void TappedActivation(Tile tile) {
            if (Payload == null) { return; }

            foreach (ITileActivation behaviour in Payload.ITilesActivations) { behaviour.TappedActivation(tile); }
        }

        public void Deactivation(Tile tile) {
            if (Payload == null) { return; }

            foreach (ITileActivation behaviour in Payload.ITilesActivations) { behaviour.Deactivate(tile); }
        }

        private IEnumerator DelayTap(ITileActivation behaviour, Tile tile) {
            // Waits 0.7 seconds before forwarding a single tap to one behaviour.
            const float TAP_DELAY = 0.7f;

            yield return new WaitForSeconds(TAP_DELAY);
            behaviour.TappedActivation(tile);
        }
    }
}
