/*
 * Runs after a character list packet is read and only logs how many characters it holds.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.DuelingBlades.StartupPage.SM
{
	public class SM_CHARACTER_LIST_REQUEST : ServerRequestImpl<SM_CHARACTER_LIST>
	{

		public SM_CHARACTER_LIST_REQUEST ()
		{
		}
		
		protected override void run(SM_CHARACTER_LIST serverPacket)
		{
			Debug.Log("Server packet executed for character list with chars cnt=" + serverPacket.Characters.Count);
		}
	}
}
