// Stand-in for the UI library's MeshGraphic: a UI graphic that shows a mesh (here it keeps it).
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRio
{
    public class MeshGraphic : Graphic
    {
        public Mesh Mesh { get; set; }
    }
}
