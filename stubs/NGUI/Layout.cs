// Stand-in for the NGUI plug-in's layout helpers (UIGrid, UIAnchor) and NGUITools: a grid lays its
// children out in a row, in the order of their names; AddChild makes a child object. Not NGUI;
// only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	private readonly float cellWidth = 200f;

	/// <summary>
	/// Set to have the grid lay its children out again on its next update.
	/// </summary>
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Places the active children one cell apart, sorted by name.
	/// </summary>
	public void Reposition()
	{
		List<Transform> items = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child != null && child.gameObject.active) items.Add(child);
		}
		items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < items.Count; i++)
		{
			items[i].localPosition = new Vector3(i * cellWidth, 0f, items[i].localPosition.z);
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// The camera whose view the object is anchored to.
	/// </summary>
	public Camera uiCamera;
}

public static class NGUITools
{
	/// <summary>
	/// A copy of the prefab, put under the parent at its origin.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject) Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// A new child object of the parent holding a widget of that kind.
	/// </summary>
	public static T AddWidget<T>(GameObject parent) where T : UIWidget
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go.AddComponent<T>();
	}
}
