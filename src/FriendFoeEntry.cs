/*
 * Data for a friend or foe list entry, plus a settable lock flag.
 */
using UnityEngine;

public interface FriendFoeEntry
{
    bool IsFriend { get; }

    string Name { get; }

    string Description { get; }

    int Level { get; }

    Texture Icon { get; }

    bool Locked { get; set; }
}
