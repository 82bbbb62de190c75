/*
 * ScriptableObject asset holding a list of entries, each pairing an expression and a prop position
 * with a prop mesh and an outline mesh; it implements GetPropThing.
 */
using System;
using System.Collections.Generic;
using SagoTouch;
using SagoUtils;
using SagoAudio;
using UnityEngine;

namespace Town
{
    [Serializable]
    public class PropTest
    {
        [SerializeField] public Expression Expression;
        [SerializeField] public PropPosition PropPosition;
        [SerializeField] public MeshFilter PropMesh;
        [SerializeField] public MeshFilter OutlineMesh;
    }

    

    public class PropAsset : ScriptableObject, GetPropThing
    {
        [SerializeField] public List<PropTest> Props;

        public void PropMethod() { }
    }
}
