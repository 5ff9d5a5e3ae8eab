/*
 * Describes a flat fan mesh in the x-z plane: a centre vertex at the origin plus points on an arc
 * of radius fanDistance that spans fanAngle degrees, with about one segment per 8 degrees. The
 * vertices, UVs and triangle indices are computed on each property read, from counts fixed in the
 * constructor.
 */
using CalvoTra.UnityCommons.MeshFactory;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.AttackFan {
    public class FanMeshTemplate : IMeshTemplate {
        private static readonly string GENERATED_OBJECT_NAME = "Fan";
        private static readonly int FAN_EXTRA_VERTEX_COUNT = 2;

        private static readonly int DEGREE_PER_VERTICE = 8;
        private static readonly int TRIANGLES_PER_VERTICE = 3;

        private readonly float fanAngle;
        private readonly float fanDistance;
        private readonly int vertexCount;
        private readonly int generatedVerticiesCount;
        private readonly int generatedTrianglesCount;

        public FanMeshTemplate(float fanAngle, float fanDistance) {
            this.fanAngle = fanAngle;
            this.fanDistance = fanDistance;
            // The cast applies before the division, so the truncated angle is divided as an
            // integer: 90.9 becomes 90/8 = 11 segments, giving 13 vertices and 39 triangle
            // indices. Below 8 degrees, Max keeps one segment, which also keeps the divisor in
            // Verticies from being zero.
            vertexCount = Mathf.Max(1, (int) fanAngle/DEGREE_PER_VERTICE);
            generatedVerticiesCount = vertexCount + FAN_EXTRA_VERTEX_COUNT;
            generatedTrianglesCount = generatedVerticiesCount*TRIANGLES_PER_VERTICE;
        }

        public string Name {
            get { return GENERATED_OBJECT_NAME; }
        }

        public Vector3[] Verticies {
            get {
                Vector3[] verticies = new Vector3[generatedVerticiesCount];

                verticies[0] = Vector3.zero;
                // Runs vertexCount + 1 times so both fan edges are included; angles under 8
                // degrees still get 1 step.
                for (int i = 0; i <= vertexCount; i++) {
                    double angle = fanAngle*Mathf.Deg2Rad/(vertexCount)*i;
                    // Sine for x and cosine for z start the arc on +z at step 0 and sweep it
                    // toward +x.
                    float x = (float) System.Math.Sin(angle)*fanDistance;
                    float z = (float) System.Math.Cos(angle)*fanDistance;
                    verticies[i + 1] = new Vector3(x, 0, z);
                }
                return verticies;
            }
        }

        public Vector2[] GenerateUV(Vector3[] verticiesMap)
        {
            Vector2[] uvs = new Vector2[verticiesMap.Length];

            uvs[0] = Vector2.zero;
            for (int i = 1; i < verticiesMap.Length; i++) {
                // UVs are vertex positions divided by the radius, so arc points fall between -1
                // and 1; a zero fanDistance gives NaN here.
                uvs[i] = new Vector2(verticiesMap[i].x/fanDistance, verticiesMap[i].z/fanDistance);
            }
            return uvs;
        }

        public int[] Triangles {
            get {
                int[] triangles = new int[generatedTrianglesCount];

                // Each step writes one triangle from the centre and two neighbouring vertex
                // indices.
                for (int i = 0; i <= vertexCount; i++) {
                    // center vertice
                    triangles[i*TRIANGLES_PER_VERTICE] = 0;
                    // indicies for next triack
                    triangles[i*TRIANGLES_PER_VERTICE + 1] = i;
                    triangles[i*TRIANGLES_PER_VERTICE + 2] = i + 1;
                }

                return triangles;
            }
        }
    }
}
