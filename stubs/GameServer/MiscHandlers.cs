// Stand-in for the game's server: notifications, the shutdown state and the character's settings
// (the tutorials' progress that CM_UPDATE_SETTINGS saves).
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_UPDATE_SETTINGS = 52;

		public const int SM_NOTIFICATION = 38;
		public const int SM_SET_SHUTDOWN_STATE = 50;

		private static readonly bool miscHandlers = Register(() =>
		{
			Add(CM_UPDATE_SETTINGS, UpdateSettings);
		});

		/// <summary>
		/// A short count, then each setting (id, value): kept in the account, sent back with the
		/// character on the next load.
		/// </summary>
		private static void UpdateSettings(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			int count = p.readShort(body);
			for (int i = 0; i < count; i++)
			{
				CharacterSettingData setting = new CharacterSettingData();
				setting.readMe(p, body);
				session.Account.Settings[setting.SettingId] = setting.SettingValue;
			}
		}

		/// <summary>
		/// SM_NOTIFICATION to every client: the template id and the values of its {{i}}
		/// placeholders in one tab-separated string.
		/// </summary>
		public static void Notify(StandInServer server, byte notificationId, params string[] values)
		{
			server.SendToAll(SM_NOTIFICATION, b =>
			{
				ProtocolImpl p = new ProtocolImpl();
				p.writeByte(b, notificationId);
				p.writeString(b, string.Join("\t", values));
			});
		}

		/// <summary>
		/// SM_SET_SHUTDOWN_STATE to every client: whether the server is about to restart.
		/// </summary>
		public static void SetShutdownState(StandInServer server, bool inShutdown)
		{
			server.SendToAll(SM_SET_SHUTDOWN_STATE, b => new ProtocolImpl().writeBool(b, inShutdown));
		}
	}
}
