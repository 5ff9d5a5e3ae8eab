/*
 * Carries the name that CM_VALIDATE_NAME writes, in a public mutable field.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.PlayerCreate.CM
{

	public class CM_VALIDATE_NAME_TEMPLATE : IClientPacketTemplate
	{
		public string Name;

		public CM_VALIDATE_NAME_TEMPLATE(string name) {
			Name = name;
		}
	}
}
