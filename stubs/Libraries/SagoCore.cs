// Stand-in for the SagoCore library: resource references (formerly imported as CalterelCore.Resources),
// which load the assets that the start registers with Resources, at once or over a frame; and scene
// references (formerly imported as SolsaRel.Scenes), a Guid that the start maps to a build index.
using System;
using UnityEngine;

namespace SagoCore.Resources
{
    public interface IResourceReference
    {
        string ResourcePath { get; }
    }

    public class ResourceReference : ScriptableObject, IResourceReference
    {
        [SerializeField] string m_ResourcePath;

        public string ResourcePath { get => m_ResourcePath; set => m_ResourcePath = value; }
    }

    public class ResourceReferenceLoaderRequest : CustomYieldInstruction
    {
        readonly UnityEngine.Object m_Asset;
        readonly int m_ReadyFrame;

        internal ResourceReferenceLoaderRequest(UnityEngine.Object asset, int readyFrame)
        {
            m_Asset = asset;
            m_ReadyFrame = readyFrame;
        }

        public override bool keepWaiting => Time.frameCount < m_ReadyFrame;
        public UnityEngine.Object asset => keepWaiting ? null : m_Asset;
    }

    public static class ResourceReferenceLoader
    {
        public static ResourceReferenceLoaderRequest Load<T>(IResourceReference resourceReference) where T : UnityEngine.Object =>
            new ResourceReferenceLoaderRequest(UnityEngine.Resources.Load<T>(resourceReference.ResourcePath), 0);

        public static ResourceReferenceLoaderRequest LoadAsync<T>(IResourceReference resourceReference) where T : UnityEngine.Object =>
            new ResourceReferenceLoaderRequest(UnityEngine.Resources.Load<T>(resourceReference.ResourcePath), Time.frameCount + 1);
    }
}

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

namespace SagoCore.Gestures { internal static class Namespace { } }
namespace SagoCore.Tilemaps { internal static class Namespace { } }
