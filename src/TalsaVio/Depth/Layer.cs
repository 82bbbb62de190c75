using System.Collections.Generic;
using UnityEngine;

namespace TalsaVio.Depth
{
    /// <summary>
    /// A node of the depth tree: an enabled Layer registers with the nearest Layer above it, so that
    /// one cascading tree stands for the hierarchy. While registration is disabled (a scene is
    /// transitioning), enabled layers stay out of the tree until RefreshTree takes them in.
    /// </summary>
    public class Layer : MonoBehaviour
    {
        public static bool IsLayerRegistrationDisabled { get; set; }

        [System.NonSerialized] private Layer m_Parent;
        [System.NonSerialized] private readonly List<Layer> m_Children = new List<Layer>();
        [System.NonSerialized] private bool m_IsRegistered;

        /// <summary>
        /// Registers again every layer under root that is active and enabled, and drops the others.
        /// </summary>
        public static void RefreshTree(Layer root)
        {
            foreach (var layer in root.GetComponentsInChildren<Layer>(true))
            {
                layer.Deregister();
            }
            foreach (var layer in root.GetComponentsInChildren<Layer>())
            {
                if (layer.enabled) layer.Register();
            }
        }

        private void OnEnable()
        {
            if (!IsLayerRegistrationDisabled) Register();
        }

        private void OnDisable()
        {
            Deregister();
        }

        private void Register()
        {
            if (m_IsRegistered) return;
            m_Parent = transform.parent ? transform.parent.GetComponentInParent<Layer>() : null;
            if (m_Parent) m_Parent.m_Children.Add(this);
            m_IsRegistered = true;
        }

        private void Deregister()
        {
            if (m_Parent) m_Parent.m_Children.Remove(this);
            m_Parent = null;
            m_IsRegistered = false;
        }
    }
}
