// Stand-in for the character customisation kit (CharacterGenerator, CharacterElement and the
// asset holders StringHolder, AnimationsHolder, CharacterElementHolder). Not the kit; only the
// members the game calls. No element bundles are downloaded here: a generator keeps the chosen
// elements of its config ("character|class|slot|group|element|..."), is ready at once, and
// generates a plain game object with a skinned mesh renderer and an animation component, as the
// kit's character base carries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CharacterGenerator
{
	/// <summary>
	/// The config each generated character was built from.
	/// </summary>
	private static ConditionalWeakTable<GameObject, string> generatedConfigs = new ConditionalWeakTable<GameObject, string>();

	private string character;
	private string characterClass;
	private readonly List<KeyValuePair<string, KeyValuePair<string, string>>> elements = new List<KeyValuePair<string, KeyValuePair<string, string>>>();
	private bool configReady;

	private CharacterGenerator()
	{
	}

	/// <summary>
	/// True once the element database is there; here there is nothing to download.
	/// </summary>
	public static bool ReadyToUse
	{
		get { return true; }
	}

	/// <summary>
	/// How far the element database has loaded, 0 to 1.
	/// </summary>
	public static float IsReadyProgress
	{
		get { return ReadyToUse ? 1f : 0f; }
	}

	public static CharacterGenerator CreateWithConfig(string config)
	{
		CharacterGenerator generator = new CharacterGenerator();
		generator.PrepareConfig(config);
		return generator;
	}

	/// <summary>
	/// The config the given character object was generated from; null for anything else.
	/// </summary>
	public static string GetCharacterAppearanceConfig(object character)
	{
		string config;
		GameObject go = character as GameObject;
		return go != null && generatedConfigs.TryGetValue(go, out config) ? config : null;
	}

	/// <summary>
	/// Forgets every generated character.
	/// </summary>
	public static void CleanupOnCloseApplication()
	{
		generatedConfigs = new ConditionalWeakTable<GameObject, string>();
	}

	public bool ConfigReady
	{
		get { return configReady; }
	}

	public float CurrentConfigProgress
	{
		get { return configReady ? 1f : 0f; }
	}

	/// <summary>
	/// Reads a config: the character, its class, then slot, group and element for each part.
	/// </summary>
	public void PrepareConfig(string config)
	{
		string[] parts = config.Split('|');
		character = parts[0];
		characterClass = parts.Length > 1 ? parts[1] : string.Empty;
		elements.Clear();
		for (int i = 2; i + 2 < parts.Length; i += 3)
		{
			ChangeElement(parts[i], parts[i + 1], parts[i + 2]);
		}
		configReady = true;
	}

	/// <summary>
	/// Puts the element of that group into the slot, in place of the slot's previous element.
	/// </summary>
	public void ChangeElement(string slot, string group, string elementName)
	{
		KeyValuePair<string, KeyValuePair<string, string>> entry = new KeyValuePair<string, KeyValuePair<string, string>>(slot, new KeyValuePair<string, string>(group, elementName));
		int index = elements.FindIndex(e => e.Key == slot);
		if (index >= 0)
		{
			elements[index] = entry;
		}
		else
		{
			elements.Add(entry);
		}
	}

	/// <summary>
	/// The current config, in the form PrepareConfig reads.
	/// </summary>
	private string GetConfig()
	{
		string config = character + "|" + characterClass;
		foreach (KeyValuePair<string, KeyValuePair<string, string>> element in elements)
		{
			config += "|" + element.Key + "|" + element.Value.Key + "|" + element.Value.Value;
		}
		return config;
	}

	public GameObject Generate(Vector3 position, Quaternion rotation)
	{
		GameObject root = new GameObject(character);
		root.AddComponent<SkinnedMeshRenderer>();
		root.AddComponent<Animation>();
		root.transform.position = position;
		root.transform.rotation = rotation;
		return Generate(root);
	}

	/// <summary>
	/// Puts the current elements on an existing character.
	/// </summary>
	public GameObject Generate(GameObject root)
	{
		generatedConfigs.AddOrUpdate(root, GetConfig());
		return root;
	}

	/// <summary>
	/// Lets go of the loaded elements.
	/// </summary>
	public void CleanMe()
	{
		elements.Clear();
	}
}

/// <summary>
/// One part of a character (hair, face, top, ...) kept in its own asset bundle.
/// </summary>
[Serializable]
public class CharacterElement
{
	private static string assetBundlePath = string.Empty;

	public string name;
	public string bundleName;

	private WWW www;
	protected UnityEngine.Object gameObjectRequest;
	protected UnityEngine.Object materialRequest;

	public CharacterElement(string name, string bundleName)
	{
		this.name = name;
		this.bundleName = bundleName;
	}

	/// <summary>
	/// Where the element bundles are downloaded from.
	/// </summary>
	public static void SetAssetBundlePath(string path)
	{
		assetBundlePath = path;
	}

	/// <summary>
	/// The download of this element's bundle, started on first use.
	/// </summary>
	protected WWW WWW
	{
		get
		{
			if (www == null)
			{
				www = new WWW(assetBundlePath + bundleName + ".assetbundle");
			}
			return www;
		}
	}

	/// <summary>
	/// True once the bundle is downloaded; its renderer object and material are then loaded.
	/// </summary>
	public virtual bool IsLoaded
	{
		get
		{
			if (!WWW.isDone)
			{
				return false;
			}
			gameObjectRequest = WWW.assetBundle.Load("rendererobject", typeof(GameObject));
			materialRequest = WWW.assetBundle.Load(name, typeof(Material));
			return true;
		}
	}

	public virtual void UnloadCachedMemory()
	{
		gameObjectRequest = null;
		materialRequest = null;
	}
}

/// <summary>
/// A list of strings kept as an asset (bone names).
/// </summary>
public class StringHolder : UnityEngine.Object
{
	public string[] content;
}

/// <summary>
/// An animation clip kept as an asset.
/// </summary>
public class AnimationsHolder : UnityEngine.Object
{
	public AnimationClip animation;
}

/// <summary>
/// The element database: every character element and every weapon element.
/// </summary>
public class CharacterElementHolder : UnityEngine.Object
{
	public List<CharacterElement> content = new List<CharacterElement>();
	public List<CharacterElement> weaponContent = new List<CharacterElement>();
}
