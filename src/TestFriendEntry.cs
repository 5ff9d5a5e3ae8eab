/*
 * Friend test entry set in the inspector, with IsFriend fixed to true.
 */
using System;

[Serializable]
public class TestFriendEntry : ValueFriendFoeEntry {

	public TestFriendEntry() : base(true) {
	}
}
