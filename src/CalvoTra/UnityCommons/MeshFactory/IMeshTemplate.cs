/*
 * Supplies a named mesh's vertices and triangle indices, three per triangle, and computes UVs from
 * vertices.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.MeshFactory
{
	public interface IMeshTemplate {
		string Name { get; }
		Vector3[] Verticies { get; }

		int[] Triangles { get; }

		Vector2[] GenerateUV (Vector3[] verticies);
	}
}
