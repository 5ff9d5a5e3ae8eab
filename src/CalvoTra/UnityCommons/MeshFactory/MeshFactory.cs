using UnityEngine;

namespace CalvoTra.UnityCommons.MeshFactory
{
	/// <summary>
	/// Builds a new game object named after the template, holding the template's mesh.
	/// </summary>
	public class MeshFactory : IMeshFactory {

		public GameObject GenerateMesh (IMeshTemplate meshTemplate) {
			GameObject meshObject = new GameObject (meshTemplate.Name);

			Vector3[] verticies = meshTemplate.Verticies;
			Mesh mesh = new Mesh ();
			mesh.vertices = verticies;
			mesh.uv = meshTemplate.GenerateUV (verticies);
			mesh.triangles = meshTemplate.Triangles;
			mesh.RecalculateNormals ();

			meshObject.AddComponent<MeshFilter> ().mesh = mesh;
			meshObject.AddComponent<MeshRenderer> ();
			return meshObject;
		}

		/// <summary>
		/// As above, drawn with the given material.
		/// </summary>
		public GameObject GenerateMesh (IMeshTemplate meshTemplate, Material material) {
			GameObject meshObject = GenerateMesh (meshTemplate);
			meshObject.GetComponent<MeshRenderer> ().material = material;
			return meshObject;
		}
	}
}
