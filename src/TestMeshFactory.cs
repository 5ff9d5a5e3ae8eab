/*
 * MonoBehaviour that gets an IMeshFactory by injection and exposes vertex, UV and triangle arrays;
 * its nested TestMeshTemplate returns fixed arrays as an IMeshTemplate.
 */
using CalvoTra.UnityCommons.Injection;
using CalvoTra.UnityCommons.MeshFactory;
using UnityEngine;


public class TestMeshFactory : MonoBehaviour
{
    [Inject]
    private IMeshFactory meshGenerator;

    public Vector3[] Verticies;
    public Vector2[] UVS;
    public int[] Triangles;

    // Use this for initialization
	void Start () 
	{
	}

    // Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Adapts three fixed arrays to IMeshTemplate, with the same name on every instance.
    /// </summary>
    private class TestMeshTemplate : IMeshTemplate
    {
        private readonly Vector3[] verticies;
        private readonly Vector2[] uvs;
        private readonly int[] triangles;

        public TestMeshTemplate(Vector3[] verticies, Vector2[] uvs, int[] triangles)
        {
            this.verticies = verticies;
            this.uvs = uvs;
            this.triangles = triangles;
        }

        #region MeshTemplate Members

        public string Name
        {
            get { return "TestMeshObject"; }
        }

        public Vector3[] Verticies
        {
            get { return verticies; }
        }

        /// <summary>
        /// Ignores the vertices passed in and returns the uvs given to the constructor.
        /// </summary>
        public Vector2[] GenerateUV(Vector3[] verticies)
        {
            return uvs;
        }

        public int[] Triangles
        {
            get { return triangles; }
        }

        #endregion
    }
}
