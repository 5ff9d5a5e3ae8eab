/*
 * Keeps an entry's values in public fields that can be edited in the inspector, while each
 * subclass fixes the friend flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ValueFriendFoeEntry : FriendFoeEntry {
	
	public string name;
	public string description;
	public int level;
	public Texture2D icon;
	public bool locked;
	
	/// <summary>
	/// Private, so only the constructor sets it.
	/// </summary>
	private bool friend;
	
	public ValueFriendFoeEntry (bool friend) {
		this.friend = friend;
	}
	
	public bool IsFriend {
		get {
			return friend;
		}
	}
	
	public string Name {
		get {
			return name;
		}
	}
	
	public string Description {
		get {
			return description;
		}
	}
	
	public int Level {
		get {
			return level;
		}
	}
	
	public Texture Icon {
		get {
			return icon;
		}
	}
	
	public bool Locked {
		get {
			return locked;
		}
		// Unlike the other entry types, this one lets Locked be set.
		set {
			locked = value;
		}
	}
}
