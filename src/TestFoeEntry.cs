/*
 * Foe test entry set in the inspector, with IsFriend fixed to false.
 */
using System;

[Serializable]
public class TestFoeEntry : ValueFriendFoeEntry {

	public TestFoeEntry() : base(false) {
	}
}
