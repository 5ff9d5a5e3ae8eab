/*
 * Player gender, MALE or FEMALE; MALE is value zero, so an unset Gender reads as MALE. Character
 * generator creation and forced animation loading both take it as a key.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
	public enum Gender
	{
		MALE, FEMALE
	}
}
