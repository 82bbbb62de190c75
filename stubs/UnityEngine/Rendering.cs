// Stand-ins for Unity's camera, 2D colliders and assets. The camera is orthographic and maps
// screen and viewport points to the world; colliders answer point tests; assets hold their data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        static Camera s_Main;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                if (IsMain(s_Main)) return s_Main;
                s_Main = null;
                foreach (var root in Engine.Roots())
                    foreach (var cam in root.GetComponentsInChildren<Camera>())
                        if (IsMain(cam)) return s_Main = cam;
                return null;
            }
        }

        static bool IsMain(Camera cam) => cam != null && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera";

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x * 2f - 1f) * orthographicSize * aspect, p.y + (v.y * 2f - 1f) * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3(((w.x - p.x) / (orthographicSize * aspect) + 1f) / 2f, ((w.y - p.y) / orthographicSize + 1f) / 2f, w.z - p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_Paths = new List<Vector2[]>();

        public int pathCount
        {
            get => m_Paths.Count;
            set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); if (m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value); }
        }

        public void SetPath(int index, Vector2[] points) => m_Paths[index] = points;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 p = transform.InverseTransformPoint(point);
            int crossings = 0;
            foreach (var path in m_Paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                    if ((path[i].y > p.y) != (path[j].y > p.y) &&
                        p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                        crossings++;
            return crossings % 2 == 1;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite") { this.name = name; }
    }

    public class Texture : Object
    {
        public Texture(string name = "Texture") { this.name = name; }
    }
}
