/*
 * On Awake, sets the static SM_INIT_REQUEST.realAuthorization flag to false; it stays false unless
 * something sets it again.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Account.SM;

public class FakeAuthActivator : MonoBehaviour {
	
	void Awake ()
	{
		SM_INIT_REQUEST.realAuthorization = false;
	}
}
