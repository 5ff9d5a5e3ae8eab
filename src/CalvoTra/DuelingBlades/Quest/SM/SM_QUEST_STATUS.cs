/*
 * Decodes a server packet whose entire body is a single QuestState, read through the base class's
 * generic readPacketData and exposed in questStatus.
 */
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Quest.CM;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Quest;

namespace CalvoTra.Duelingblades.Quest.SM
{
	public class SM_QUEST_STATUS : ServerPacketImpl
	{
		/// <summary>
		/// Holds its default value until readPacket has run.
		/// </summary>
		public QuestState questStatus;

		public SM_QUEST_STATUS (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base (connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			questStatus = readPacketData<QuestState> ();
		}
	}
}
