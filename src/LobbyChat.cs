using UnityEngine;

/// <summary>
/// Holds the chat dialog prefab; its update methods do nothing.
/// </summary>
public class LobbyChat : MonoBehaviour
{
    public GameObject ChatDialogPrefab;
   	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    } 
}
