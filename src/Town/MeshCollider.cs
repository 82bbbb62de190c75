/*
 * Builds a PolygonCollider2D outline from the triangles of this object's mesh. Each triangle adds
 * its three edges, and any edge found more than once, in either direction, is shared between
 * triangles and dropped, so only boundary edges remain. edgeTrace then walks those edges head to
 * tail and writes each closed loop as one collider path. Start builds the collider once and then
 * disables it.
 */
using Town;
using System.Collections.Generic;
using UnityEngine;

namespace Town {
    /// <summary>
    /// Directed pair of vertex indices into the mesh vertex array; compared by reference, so two
    /// Edge objects with equal indices are still separate list entries.
    /// </summary>
    internal class Edge
    {
        public int vert1;
        public int vert2;
        public Edge(int Vert1, int Vert2)
        {
            vert1 = Vert1;
            vert2 = Vert2;
        }
    }
}


namespace Town {

    public class MeshCollider2D : MonoBehaviour
    {
        /// <summary>
        /// Holds every triangle edge at first, then only boundary edges; edgeTrace removes each
        /// edge as it traces it.
        /// </summary>
        List<Edge> edges = new List<Edge>();
        /// <summary>
        /// Index of the next collider path to write; grows by one per closed loop.
        /// </summary>
        int currentPathIndex = 0;
        /// <summary>
        /// Positions of the loop being traced; cleared after each loop is written.
        /// </summary>
        List<Vector2> points = new List<Vector2>();
        PolygonCollider2D polygonCollider;
        List<Vector3> vertices;

        // Start is called before the first frame update
        void Start()
        {
            MakeCollider(gameObject);
            polygonCollider.enabled = false;
        }

        void MakeCollider(GameObject gobj, PolygonCollider2D outlineCollider = null)
        {
            polygonCollider = gobj.GetComponent<PolygonCollider2D>();
            if (polygonCollider == null)
            {
                polygonCollider = gobj.AddComponent<PolygonCollider2D>();
            }

            // The mesh is read from this object's MeshFilter, not from gobj.
            vertices = new List<Vector3>(GetComponent<MeshFilter>().sharedMesh.vertices);
            int[] t = GetComponent<MeshFilter>().sharedMesh.triangles;

            // Three indices per face; face 0,1,2 adds edges 0→1, 1→2 and 2→0.
            for (int i = 0; i < t.Length; i = i + 3)
            {
                edges.Add(new Edge(t[i], t[i + 1]));
                edges.Add(new Edge(t[i + 1], t[i + 2]));
                edges.Add(new Edge(t[i + 2], t[i]));
            }

            List<Edge> duplicatedEdges = new List<Edge>();

            // Both orders are matched, so when two triangles share 1→2 and 2→1, both edges land in
            // duplicatedEdges and both are removed.
            foreach (Edge edge1 in edges)
            {
                foreach (Edge edge2 in edges)
                {

                    if (edge1 != edge2)
                    {

                        if ((edge1.vert1 == edge2.vert1 && edge1.vert2 == edge2.vert2) ||
                            (edge1.vert1 == edge2.vert2 && edge1.vert2 == edge2.vert1))
                        {
                            duplicatedEdges.Add(edge1);
                        }
                    }

                }

            }
            foreach (Edge edge in duplicatedEdges)
            {
                edges.Remove(edge);
            }

            // Throws if no boundary edge remains, for example on a mesh with no triangles.
            edgeTrace(edges[0]);
        }

        void edgeTrace(Edge edge)
        {
            // The Vector3 vertex converts to Vector2 here, dropping z.
            points.Add(vertices[edge.vert1]);
            int currentVert = edge.vert2;
            edges.Remove(edge); //marked as done!

            foreach (Edge trailEdge in edges)
            {

                // Follows only the edge that starts where this one ends; an edge running the other
                // way is not matched.
                if (trailEdge.vert1 == currentVert)
                {
                    // The recursive call changes edges, so this loop returns straight after it
                    // rather than continuing the enumeration.
                    edgeTrace(trailEdge);
                    return;
                }

            }

            // No continuation found, so the loop is closed and becomes a new path.
            polygonCollider.pathCount = currentPathIndex + 1;
            polygonCollider.SetPath(currentPathIndex, points.ToArray());
            points.Clear();
            currentPathIndex = currentPathIndex + 1;

            if (edges.Count > 0)
            {
                edgeTrace(edges[0]); //Start from beginning it some edges remain over!
            }
        }
    }
}
