// Stand-in for the SagoCore library's scene references (also imported as SolsaRel.Scenes): a
// value naming a scene by its Guid; the start maps each Guid to a build index.
using System;
using UnityEngine;

namespace SagoCore.Scenes
{
    [Serializable]
    public struct SceneReference
    {
        [SerializeField] string m_Guid;

        public SceneReference(string guid) { m_Guid = guid; }

        public string Guid => m_Guid;
    }
}
