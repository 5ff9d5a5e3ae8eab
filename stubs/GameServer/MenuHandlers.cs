// Stand-in for the game's server: the main menu's requests, the class tree's save
// (CM_CLASS_PROGRESSION_BUY) and the player's rank for the stats page (CM_REQUEST_RANK).
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.ClassTree;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.XML;

namespace GameServer
{
	public static partial class Handlers
	{
		public const int CM_CLASS_PROGRESSION_INFO = 20;
		public const int CM_CLASS_PROGRESSION_BUY = 21;
		public const int CM_REQUEST_RANK = 33;

		public const int SM_PLAYER_RANK_INFO = 32;

		/// <summary>
		/// Class points each progression level costs (the client's ClassTreeManager charges the
		/// same).
		/// </summary>
		private const int ClassPointsPerUpgrade = 5;

		private static ClassTreeData classTreeData;

		private static readonly bool menuHandlers = Register(() =>
		{
			Add(CM_CLASS_PROGRESSION_INFO, (session, body) => SendClassProgressionInfo(session));
			Add(CM_CLASS_PROGRESSION_BUY, BuyClassProgression);
			Add(CM_REQUEST_RANK, RequestRank);
		});

		/// <summary>
		/// SM_CLASS_PROGRESSION_INFO: the account's class points and bought upgrades.
		/// </summary>
		public static void SendClassProgressionInfo(Session session)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			session.Send(SM_CLASS_PROGRESSION_INFO, b =>
			{
				p.writeInt(b, account.ClassPoints);
				p.writeShort(b, account.ClassProgression.Count);
				foreach (KeyValuePair<PlayerClass, byte> upgrade in account.ClassProgression)
				{
					p.writePacketData(b, new ClassProgressionUpgrade(upgrade.Key, upgrade.Value));
				}
			});
		}

		/// <summary>
		/// The whole displayed tree (every class with its level). Accepted when no class goes
		/// down or past its branch's top, each class's parent is bought to its top, and the
		/// levels gained (5 points each) are within the account's class points; the account then
		/// holds the new tree and the points left. The answer is SM_PACKET_RESULT.
		/// </summary>
		private static void BuyClassProgression(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			Dictionary<PlayerClass, byte> upgrades = new Dictionary<PlayerClass, byte>();
			int count = p.readShort(body);
			for (int i = 0; i < count; i++)
			{
				ClassProgressionUpgrade upgrade = p.readPacketData<ClassProgressionUpgrade>(body);
				upgrades[upgrade.PlayerClass] = upgrade.ProgressionLevel;
			}

			ClassTreeData tree = LoadClassTree();
			int cost = 0;
			bool valid = true;
			foreach (KeyValuePair<PlayerClass, byte> upgrade in upgrades)
			{
				byte owned;
				account.ClassProgression.TryGetValue(upgrade.Key, out owned);
				byte parentLevel;
				PlayerClass parent = PlayerClassUtil.GetPlayerClassParent(upgrade.Key);
				valid &= upgrade.Value >= owned && upgrade.Value <= tree.GetClassBranchTemplate(upgrade.Key).MaxUpgrade
					&& (upgrade.Key == PlayerClass.NOVICE
						|| upgrades.TryGetValue(parent, out parentLevel) && parentLevel == tree.GetClassBranchTemplate(parent).MaxUpgrade);
				cost += ClassPointsPerUpgrade * (upgrade.Value - owned);
			}
			foreach (PlayerClass owned in account.ClassProgression.Keys)
			{
				valid &= upgrades.ContainsKey(owned);
			}
			valid &= cost <= account.ClassPoints;

			if (valid)
			{
				account.ClassProgression = upgrades;
				account.ClassPoints -= cost;
			}
			SendPacketResult(session, ResponsePacket.BUY_CLASS_PROGRESSION, valid ? ResponseResult.SUCCESS : ResponseResult.ERROR);
		}

		/// <summary>
		/// The class tree of the shipped static data, read with the game's own container.
		/// </summary>
		private static ClassTreeData LoadClassTree()
		{
			if (classTreeData == null)
			{
				ClassTreeDataImpl data = new ClassTreeDataImpl(new XMLParser());
				data.LoadXMLData();
				classTreeData = data;
			}
			return classTreeData;
		}

		/// <summary>
		/// SM_PLAYER_RANK_INFO: the account's world rank (by battle points) and week rank (by this
		/// week's) among the other characters the server ranks, and when the rankings were made
		/// (now: the stand-in ranks on each request).
		/// </summary>
		public static void RequestRank(Session session, ByteBuffer body)
		{
			ProtocolImpl p = session.Protocol;
			Account account = session.Account;
			long worldRank = 1 + account.RankedPlayers.Count(player => player.Bp > account.BattlePoints);
			long weekRank = 1 + account.RankedPlayers.Count(player => player.WeeklyBp > account.WeeklyBattlePoints);
			session.Send(SM_PLAYER_RANK_INFO, b =>
			{
				p.writeLong(b, worldRank);
				p.writeLong(b, weekRank);
				p.writeLong(b, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			});
		}
	}
}
