/*
 * Popup base asking to confirm a class unlock, answered through a callback.
 */
using System;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

public abstract class ClassTreeGUI: MonoBehaviour {
    public abstract void ShowPlayerClassPopup(PlayerClass playerClsas, Action<bool> onConfirmationMethod);
}
