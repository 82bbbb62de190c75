/*
 * When enabled, both in the editor and at runtime, this replaces the vertex colours of the shared
 * mesh: the first two vertices get the bottom colour and the last two get the top colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class RainbowColorSetter : MonoBehaviour
    {
        [SerializeField] private Color m_BottomColor;
        [SerializeField] private Color m_TopColor;

        private void OnEnable()
        {
            var mesh = GetComponent<MeshFilter>().sharedMesh;
            // Only meshes that already have exactly four vertex colours are changed. Writing to
            // sharedMesh changes the mesh asset for every renderer that uses it.
            if (mesh && mesh.colors.Length == 4) {
                Debug.Log("Trying to set colours");
                var colors = new List<Color>();
                colors.Add(m_BottomColor);
                colors.Add(m_BottomColor);
                colors.Add(m_TopColor);
                colors.Add(m_TopColor);
                mesh.SetColors(colors);
            }
        }
    }
}
