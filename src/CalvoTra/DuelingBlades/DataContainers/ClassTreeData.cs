/*
 * Lookups for class-tree content, each keyed by a PlayerClass: the branch template, per-stat
 * textures with an active flag, and sphere textures.
 */
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.XML;
using UnityEngine;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface ClassTreeData
	{
		ClassBranchTemplate GetClassBranchTemplate(PlayerClass playerClass);
		Texture2D GetClassStatTexture(PlayerClass playerClass, int id, bool active);
		Texture2D GetClassSphereTexture(PlayerClass playerClass, bool active);        
	}
}
