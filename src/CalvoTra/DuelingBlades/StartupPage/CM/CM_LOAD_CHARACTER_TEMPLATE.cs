/*
 * Carries the single flag that CM_LOAD_CHARACTER writes.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.StartupPage.CM
{

	public class CM_LOAD_CHARACTER_TEMPLATE : IClientPacketTemplate
	{
		public bool clientNeedsFullInfo;

		public CM_LOAD_CHARACTER_TEMPLATE(bool clientNeedsFullInfo) {
			this.clientNeedsFullInfo = clientNeedsFullInfo;
		}
	}
}
