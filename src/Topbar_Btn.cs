/*
 * One top bar button: the name of its skin style and its label text.
 */
using UnityEngine;

[System.Serializable]
public class Topbar_Btn {
	
	public string buttonGUIStyle;
	public string buttonText;
}
