// Stand-in for the mesh animation library (also imported as SagoMesh): animations are lists of
// mesh frames; animators step through them.
using UnityEngine;

namespace CalterelMesh
{
    public class MeshAnimationFrame
    {
        public Mesh Mesh;
    }

    public class MeshAnimation : ScriptableObject
    {
        public MeshAnimationFrame[] Frames = new MeshAnimationFrame[0];
        public float FramesPerSecond = 24f;
    }
}
