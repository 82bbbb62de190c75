/*
 * Holds per-tile data: a base type, candidate props, and the decorative and character-home flags.
 * Non-decorative payloads add themselves to MusicManager.ActivePayloadCount while enabled.
 * Activation components on this object and its children are gathered on first access.
 */
namespace Town {
    using System.Collections.Generic;
    using SagoCore;
    using SagoCore.Resources;
    using UnityEngine;

    public class TilePayload : MonoBehaviour {
        [SerializeField] public TileBaseType BaseType;
        [SerializeField] public List<Prop> Props;

        [SerializeField] public bool Decorative;

        [SerializeField] public bool CharacterHome;

        // New Caches
        private Transform m_Transform;
        private ITileActivation[] m_ITilesActivations;

        public ResourceReference ResourceKey { get; set; }

        public Transform Transform => m_Transform ?? (m_Transform = GetComponent<Transform>());

        /// <summary>
        /// Each read picks a fresh random prop, so two reads may differ. Returns null when the list
        /// is empty.
        /// </summary>
        public Prop Prop => Props.Count > 0 ? Props[UnityEngine.Random.Range(0, Props.Count)] : null;

        /// <summary>
        /// Cached on first access, so activations added to children afterwards are not seen.
        /// </summary>
        public ITileActivation[] ITilesActivations => m_ITilesActivations ?? (m_ITilesActivations = GetComponentsInChildren<ITileActivation>());

        private void OnEnable() {
            // Decorative must not change while enabled, or the increment and decrement will not
            // match.
            if (!Decorative) { MusicManager.ActivePayloadCount++; }
        }

        private void OnDisable() {
            if (!Decorative) { MusicManager.ActivePayloadCount--; }
        }
    }
}
