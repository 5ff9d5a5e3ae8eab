/*
 * Builds a GameObject from a mesh template, with or without a given material.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.MeshFactory
{
	public interface IMeshFactory {
		GameObject GenerateMesh (IMeshTemplate meshTemplate);

		GameObject GenerateMesh (IMeshTemplate meshTemplate, Material material);
	}
}
