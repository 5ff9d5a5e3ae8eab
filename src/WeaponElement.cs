/*
 * Once its bundle download finishes, loads the renderer object, material and male and female
 * bone-name holders, then returns bone names per character.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WeaponElement : CharacterElement {

	private UnityEngine.Object maleBoneNameRequest;
	private UnityEngine.Object femaleBoneNameRequest;

	public WeaponElement(string name, string bundleName) : base(name, bundleName){
	}
	
	public override bool IsLoaded
	{
		get
		{
			// Each read that finds the download done reloads all four assets.
			if (!WWW.isDone)
				return false;

			gameObjectRequest = WWW.assetBundle.Load("rendererobject", typeof(GameObject));
			materialRequest = WWW.assetBundle.Load(name, typeof(Material));
			maleBoneNameRequest = WWW.assetBundle.Load("male_bonenames", typeof(StringHolder));
			femaleBoneNameRequest = WWW.assetBundle.Load("female_bonenames", typeof(StringHolder));
			
			return true;
		}
	}
	
	public override void UnloadCachedMemory()
	{
		base.UnloadCachedMemory();
		
		maleBoneNameRequest = null; 
		femaleBoneNameRequest = null;
	}

	/// <summary>
	/// Any character other than "male" gets the female names; both holders are null before loading
	/// and after UnloadCachedMemory.
	/// </summary>
	public string[] GetBoneNames(string character){
		StringHolder boneHolder;
		if (character == "male"){
			boneHolder = (StringHolder)maleBoneNameRequest;
		}
		else{
			boneHolder = (StringHolder)femaleBoneNameRequest;
		}

		return boneHolder.content;
	}
}
