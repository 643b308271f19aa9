/*
 * Builds a sphere mesh of a given radius by starting from a regular icosahedron and subdividing
 * it. BuildIcosphere creates the base of 12 vertices and 20 triangles, then calls Refine the
 * requested number of times. Each pass makes four triangles from every one, so 2 iterations give
 * 320 triangles. Refine reads the radius back from the first vertex. It uses GetMidpoint with a
 * fresh dictionary on each pass, so an edge shared by two triangles yields a single new vertex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CapturePanorama
{
    static public class Icosphere
    {
        static public Mesh BuildIcosphere(float radius, int iterations)
        {
            Mesh m = BuildIcosahedron(radius);
            for (int i = 0; i < iterations; i++)
            {
                Refine(m);
            }

            return m;
        }

        static public Mesh BuildIcosahedron(float radius)
        {
            Mesh mesh = new Mesh();
            // This is the golden ratio, about 1.618. The twelve corners are the cyclic
            // permutations of (±1, ±t, 0), all at the same distance from the origin.
            float t = (float)((1.0 + Math.Sqrt(5.0))/2.0);
            var vertices = new[]
            {
                new Vector3(-1.0f,  t,  0.0f),
                new Vector3( 1.0f,  t,  0.0f),
                new Vector3(-1.0f, -t,  0.0f),
                new Vector3( 1.0f, -t,  0.0f),
                new Vector3( 0.0f, -1.0f,  t),
                new Vector3( 0.0f,  1.0f,  t),
                new Vector3( 0.0f, -1.0f, -t),
                new Vector3( 0.0f,  1.0f, -t),
                new Vector3( t,  0.0f, -1.0f),
                new Vector3( t,  0.0f,  1.0f),
                new Vector3(-t,  0.0f, -1.0f),
                new Vector3(-t,  0.0f,  1.0f)
            };

            // this assumes that we're taking points like [1, Phi, 0] as the basic ones
            var radiusScale = radius/new Vector3(1.0f, t, 0.0f).magnitude;
            // Each corner has length sqrt(1 + t²), about 1.902, so scaling by radius over that
            // length puts every vertex exactly on the sphere.
            for (var i = 0; i < vertices.Length; ++i)
            {
                vertices[i] *= radiusScale;
            }

            mesh.vertices = vertices;
            // These are twenty triangles over the twelve corners, three indices each. The order of
            // the indices sets each face's winding, which Refine keeps.
            mesh.triangles = new []
            {
                0, 11, 5,
                0, 5, 1,
                0, 1, 7,
                0, 7, 10,
                0, 10, 11,
                1, 5, 9,
                5, 11, 4,
                11, 10, 2,
                10, 7, 6,
                7, 1, 8,
                3, 9, 4,
                3, 4, 2,
                3, 2, 6,
                3, 6, 8,
                3, 8, 9,
                4, 9, 5,
                2, 4, 11,
                6, 2, 10,
                8, 6, 7,
                9, 8, 1
            };

            return mesh;
        }

        /// <summary>
        /// Splits every triangle into four through its edge midpoints, each pushed out to the
        /// sphere; an edge shared by two triangles gets one shared midpoint.
        /// </summary>
        static void Refine(Mesh m)
        {
            var vertices = new List<Vector3>(m.vertices);
            var triangles = m.triangles;
            var newTriangles = new List<int>();
            var midpoints = new Dictionary<long, int>();
            // Every vertex lies at the same distance from the origin, so the first one gives the
            // radius for the new midpoints.
            float radius = vertices[0].magnitude;
            for (var i = 0; i < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                int ab = GetMidpoint(a, b, vertices, midpoints, radius);
                int bc = GetMidpoint(b, c, vertices, midpoints, radius);
                int ca = GetMidpoint(c, a, vertices, midpoints, radius);
                // The three corner triangles and the middle one keep the original winding.
                newTriangles.AddRange(new[] { a, ab, ca, ab, b, bc, ca, bc, c, ab, bc, ca });
            }

            m.vertices = vertices.ToArray();
            m.triangles = newTriangles.ToArray();
        }

        static int GetMidpoint(int p1, int p2, List<Vector3> vertices, Dictionary<long, int> midpoints, float radius)
        {
            // The key orders the two indices so both triangles of an edge find the same point.
            long key = ((long)Math.Min(p1, p2) << 32) + Math.Max(p1, p2);
            int index;
            if (!midpoints.TryGetValue(key, out index))
            {
                Vector3 middle = (vertices[p1] + vertices[p2]) / 2f;
                // New midpoints are appended to the end, so existing indices stay valid while the
                // previous pass's triangle list is still being read.
                index = vertices.Count;
                vertices.Add(middle.normalized * radius);
                midpoints[key] = index;
            }
            return index;
        }
    }
}
