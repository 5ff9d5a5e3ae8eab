// Stand-in for the game's server: the one in-memory account and its character. Plain fields; the
// ids used are those of the shipped static data (Assets/Resources/StaticData).
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Mail;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.Settings;

namespace GameServer
{
	/// <summary>
	/// The account the stand-in server keeps: who logged in and, once created, the character.
	/// </summary>
	public class Account
	{
		public long UserId = 1;
		public string UserName = "";
		public PlatformType PlatformType = PlatformType.DEVEVELOPER_TESTING;

		/// <summary>
		/// False until CreateCharacter: a load then sends the client to character creation.
		/// </summary>
		/// <summary>
		/// The screen the client last told (CM_GUI_STATE_CHANGED).
		/// </summary>
		public GUIType GuiState;

		public bool HasCharacter;
		public string Name;
		public bool IsMale;
		public PlayerClass PlayerClass;
		public byte Level;
		public int Exp;
		public int Ap;
		public int Gold;
		public int Diamonds;
		public int SlotMachineSpins;
		public int BattlePoints;
		public int ClassPoints;
		public byte SkillEquipLevel;
		public long LastApReplenishTime;
		public int Battles, Wins, Losses, LongestStreak, CurrentStreak;
		/// <summary>
		/// The battle running, set by StartBattle (BattleHandlers.cs); null outside a battle.
		/// </summary>
		public BattleState Battle;
		/// <summary>
		/// The lobby the account sits in (LobbyHandlers.cs); null outside one.
		/// </summary>
		public LobbyState Lobby;
		/// <summary>
		/// True from CM_QUICK_BATTLE until the opponent is found or CM_CANCEL_QUICK_BATTLE.
		/// </summary>
		public bool SearchingQuickBattle;
		/// <summary>
		/// Battles fought against each opponent (by user id) in the last 24 hours.
		/// </summary>
		public Dictionary<long, int> BattlesAgainst24h = new Dictionary<long, int>();

		public List<Item> Items = new List<Item>();
		/// <summary>
		/// Item effects running (e.g. a used XP scroll): template id and start time in ms.
		/// </summary>
		public List<ItemEffect> ItemEffects = new List<ItemEffect>();
		public List<OwnedSkill> Skills = new List<OwnedSkill>();
		public List<EquippedSkill> EquippedSkills = new List<EquippedSkill>();
		/// <summary>
		/// Bought class tree upgrades: class and progression level.
		/// </summary>
		public Dictionary<PlayerClass, byte> ClassProgression = new Dictionary<PlayerClass, byte>();
		public List<ActiveMission> ActiveMissions = new List<ActiveMission>();
		public List<CompletedMission> CompletedMissions = new List<CompletedMission>();
		public List<Mail> Mail = new List<Mail>();
		public Dictionary<Setting, byte> Settings = new Dictionary<Setting, byte>();

		public byte QuestLastUnlockedChallengerForPractice;
		public byte QuestChallengerToUnlock;
		public int QuestWinsToUnlock;
		public byte QuestChallengerToFight;
		public bool QuestChallengerToFightRevealed;

		/// <summary>
		/// Admin console, leaderboards and slot machine (ProgressHandlers.cs): the access level;
		/// the other characters ranked on the server and this week's BP; the slot machine's free
		/// spins left today and the spins paid so far.
		/// </summary>
		public CalvoTra.DuelingBlades.Account.AccessLevel AccessLevel = CalvoTra.DuelingBlades.Account.AccessLevel.PLAYER;
		public List<RankedPlayer> RankedPlayers = new List<RankedPlayer>();
		public int WeeklyBattlePoints;
		public int SlotFreeSpins = 1;
		public int SlotSpinsDone;

		/// <summary>
		/// The social side (SocialHandlers.cs): allies, the AP gifts given (ally user ids), the
		/// standing duel challenge and the answers to challenges, the page's reports, the Google
		/// Play orders credited.
		/// </summary>
		public List<Ally> Allies = new List<Ally>();
		public List<long> ApGiftsGiven = new List<long>();
		public Ally DuelChallenger;
		public List<bool> DuelResponses = new List<bool>();
		public List<long> InvitedFriends = new List<long>();
		public List<string> PostedFeeds = new List<string>();
		public List<string> HandledFeedIds = new List<string>();
		public int KongregatePurchaseChecks;
		public List<string> GoogleOrders = new List<string>();

		private long nextItemOid = 1;

		/// <summary>
		/// Makes the character a new player starts with: the name, gender and appearance items
		/// chosen in character creation, a novice with the stick, three AP potions, the default
		/// skills and Quick Slash, the first mission and the first challenger.
		/// </summary>
		public void CreateCharacter(string name, bool isMale, int hairItemId, int hairAppearanceId, int faceItemId, int faceAppearanceId,
			int chestItemId, int chestAppearanceId, int pantsItemId, int pantsAppearanceId)
		{
			HasCharacter = true;
			Name = name;
			IsMale = isMale;
			PlayerClass = PlayerClass.NOVICE;
			Level = 1;
			Exp = 0;
			Ap = 100;
			Gold = 500;
			Diamonds = 10;
			SlotMachineSpins = 0;
			BattlePoints = 0;
			ClassPoints = 0;
			SkillEquipLevel = 0;
			LastApReplenishTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			Battles = Wins = Losses = LongestStreak = CurrentStreak = 0;

			Items.Clear();
			AddEquippedItem(hairItemId, hairAppearanceId, EquipSlot.HAIR);
			AddEquippedItem(faceItemId, faceAppearanceId, EquipSlot.FACE);
			AddEquippedItem(chestItemId, chestAppearanceId, EquipSlot.TOP);
			AddEquippedItem(pantsItemId, pantsAppearanceId, EquipSlot.PANTS);
			AddEquippedItem(1001, 1001, EquipSlot.WEAPON);
			AddItem(5001, 3);
			ItemEffects.Clear();

			Skills.Clear();
			Skills.Add(new OwnedSkill { SkillId = 1, HasUsedBefore = true });
			Skills.Add(new OwnedSkill { SkillId = 5, HasUsedBefore = true });
			Skills.Add(new OwnedSkill { SkillId = 10001 });
			EquippedSkills.Clear();
			EquippedSkills.Add(new EquippedSkill { SkillId = 10001, PlayerClass = PlayerClass.NOVICE, Slot = 0 });

			ClassProgression.Clear();
			ActiveMissions.Clear();
			ActiveMissions.Add(new ActiveMission { MissionId = 1, New = true, Status = new byte[1] });
			CompletedMissions.Clear();
			Mail.Clear();
			Settings.Clear();

			QuestLastUnlockedChallengerForPractice = 0;
			QuestChallengerToUnlock = 1;
			QuestWinsToUnlock = 1;
			QuestChallengerToFight = 1;
			QuestChallengerToFightRevealed = false;
		}

		/// <summary>
		/// A regular (not equippable) item, e.g. 5001 AP potion or 5002 XP scroll.
		/// </summary>
		public Item AddItem(int templateId, int count)
		{
			Item item = new Item { Oid = nextItemOid++, TemplateId = templateId, Count = count, Slot = EquipSlot.NONE };
			Items.Add(item);
			return item;
		}

		/// <summary>
		/// An equippable item worn in its slot by the character's current class.
		/// </summary>
		public Item AddEquippedItem(int templateId, int appearanceId, EquipSlot slot)
		{
			Item item = new Item { Oid = nextItemOid++, TemplateId = templateId, Count = 1, AppearanceId = appearanceId, Slot = slot };
			item.EquippedFor.Add(PlayerClass);
			Items.Add(item);
			return item;
		}
	}

	/// <summary>
	/// An owned item. Slot NONE: a regular item; else equippable, worn by the classes listed.
	/// </summary>
	public class Item
	{
		public long Oid;
		public int TemplateId;
		public int Count;
		public int AppearanceId;
		public EquipSlot Slot;
		public List<PlayerClass> EquippedFor = new List<PlayerClass>();

		/// <summary>
		/// The class the item is worn under when the class wears it: hair and face are one slot
		/// for all classes, kept under NOVICE as the game keeps them (PlayerInventory.EquipItem).
		/// </summary>
		public PlayerClass WornAs(PlayerClass playerClass)
		{
			return Slot == EquipSlot.FACE || Slot == EquipSlot.HAIR ? PlayerClass.NOVICE : playerClass;
		}
	}

	public class ItemEffect
	{
		public int ItemId;
		public long StartTime;
	}

	public class OwnedSkill
	{
		public int SkillId;
		public bool HasUsedBefore;
	}

	public class EquippedSkill
	{
		public int SkillId;
		public PlayerClass PlayerClass;
		public byte Slot;
	}

	/// <summary>
	/// Status holds one progress byte per objective of the mission.
	/// </summary>
	public class ActiveMission
	{
		public int MissionId;
		public bool New;
		public byte[] Status;
	}

	public class CompletedMission
	{
		public int MissionId;
		public byte Completions;
	}

	public class Mail
	{
		public long MailId;
		public long SenderId;
		public PlatformType SenderPlatform;
		public MailType Type;
		public int Param;
	}
}
