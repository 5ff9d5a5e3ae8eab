/*
 * Entry type placed first in the friends list and drawn with only the invite background and icon.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Challengers;
using UnityEngine;

public class InvitePlayerFriendEntry : ValueFriendFoeEntry
{
    public InvitePlayerFriendEntry() : base(true)
    {

    }
}
