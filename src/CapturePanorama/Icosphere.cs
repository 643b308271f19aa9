using System;
using UnityEngine;

namespace CapturePanorama
{
    /// <summary>
    /// Builds a sphere mesh by starting from a regular icosahedron whose twelve vertices all lie on
    /// the requested radius.
    /// </summary>
    static public class Icosphere
    {
        /// <summary>
        /// With iterations at zero the plain twenty-face icosahedron is returned.
        /// </summary>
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
            // The golden ratio, about 1.618; cyclic permutations of (±1, ±t, 0) give the
            // icosahedron's corners.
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
            // Every vertex has the same length as (1, t, 0), about 1.902, so one scale factor puts
            // them all on the sphere; radius 1 gives about 0.526.
            for (var i = 0; i < vertices.Length; ++i)
            {
                vertices[i] *= radiusScale;
            }

            mesh.vertices = vertices;
            // Twenty faces, three indices each, into the twelve vertices above.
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

        static void Refine(Mesh m)
        {
            throw new Exception("TODO");
        }
    }
}
