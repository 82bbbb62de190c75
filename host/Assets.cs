// Blank placeholder art and the assets that the scripts load: materials, meshes, clips, and the
// resource references of the payload prefabs. Nothing is drawn or heard; names show in the log.
using System.Collections.Generic;
using SagoCore.Resources;
using UnityEngine;

namespace Host
{
    public static class Assets
    {
        static readonly Dictionary<string, AudioClip> s_Clips = new Dictionary<string, AudioClip>();

        public static AudioClip Clip(string name, float length = 1f)
        {
            if (!s_Clips.TryGetValue(name, out var clip) || !clip) s_Clips[name] = clip = new AudioClip(name, length);
            return clip;
        }

        /// <summary>A material with the properties the scripts ask about (colour, stencil, tint).</summary>
        public static Material Material(string name)
        {
            var m = new Material(name);
            m.SetColor("_Color", Color.white);
            m.SetFloat("_Amount", 0f);
            foreach (var p in new[] { "_Ref", "_ReadMask", "_WriteMask" }) m.SetInt(p, 0);
            return m;
        }

        public static Mesh Quad(float width, float height, string name = "Quad")
        {
            float w = width / 2f, h = height / 2f;
            return new Mesh
            {
                name = name,
                vertices = new[] { new Vector3(-w, -h, 0), new Vector3(w, -h, 0), new Vector3(w, h, 0), new Vector3(-w, h, 0) },
                triangles = new[] { 0, 1, 2, 0, 2, 3 },
                colors = new[] { Color.white, Color.white, Color.white, Color.white },
            };
        }

        /// <summary>A blank quad: a MeshFilter and a MeshRenderer with its own material.</summary>
        public static GameObject Visual(string name, Transform parent, float width, float height, Vector3 position = default)
        {
            var go = Make.Obj(name, parent, position, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = Quad(width, height, name);
            go.GetComponent<MeshRenderer>().sharedMaterial = Material(name);
            return go;
        }

        /// <summary>A reference to the resource at a path, as the scripts' resource references hold it.</summary>
        public static ResourceReference Ref(string path)
        {
            var r = ScriptableObject.CreateInstance<ResourceReference>();
            r.name = path;
            r.ResourcePath = path;
            return r;
        }

        /// <summary>Registers a prefab as a resource and answers a reference to it.</summary>
        public static ResourceReference Register(string path, GameObject prefab)
        {
            Resources.Register(path, Engine.MakePrefab(prefab));
            return Ref(path);
        }
    }
}
