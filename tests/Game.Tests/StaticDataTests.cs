/*
 * Builds every static data container with its own XMLParser and sets the references some
 * containers need. It then loads each container from the Assets folder beside the test binaries
 * and spot-checks one look-up per container. Anything logged above warning level during loading is
 * collected through Application's log callback and fails the test. A second test loads the class
 * data under a comma-decimal culture and checks that a float still reads correctly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every static data container loads its shipped file through XMLParser and answers its look-ups.
	/// </summary>
	public class StaticDataTests
	{
		[Fact]
		public void EveryContainerLoadsItsShippedFile()
		{
			// Containers find their files through Application.dataPath, so it must be set before
			// any LoadXMLData call.
			Application.dataPath = Path.Combine(System.AppContext.BaseDirectory, "Assets");
			List<string> errors = new List<string>();
			// Every log type other than Log and Warning counts as a failure.
			Application.RegisterLogCallback((text, trace, type) => { if (type != LogType.Log && type != LogType.Warning) errors.Add(text); });
			AppearanceTemplateData appearance = new AppearanceTemplateData(new XMLParser());
			ItemTemplateDataImpl items = new ItemTemplateDataImpl(new XMLParser());
			BattleFieldDataImpl battleFields = new BattleFieldDataImpl(new XMLParser());
			SkillDataImpl skills = new SkillDataImpl(new XMLParser());
			PopupWindowTemplateDataImpl popups = new PopupWindowTemplateDataImpl(new XMLParser());
			PlayerExpDataImpl exp = new PlayerExpDataImpl(new XMLParser());
			PlayerClassDataImpl classes = new PlayerClassDataImpl(new XMLParser());
			NpcDataImpl npcs = new NpcDataImpl(new XMLParser());
			ClassTreeDataImpl classTree = new ClassTreeDataImpl(new XMLParser());
			MissionDataImpl missions = new MissionDataImpl(new XMLParser());
			// Challengers are given the NPC container, and shops the item container and item
			// factory, before loading. The load order below keeps npcs ahead of challengers and
			// items ahead of shops.
			ChallengersDataImpl challengers = new ChallengersDataImpl(new XMLParser()) { npcData = npcs };
			ItemFactoryImpl itemFactory = new ItemFactoryImpl { appearanceTemplateData = appearance, itemTemplateData = items };
			ShopDataImpl shops = new ShopDataImpl(new XMLParser()) { itemTemplateData = items, itemFactory = itemFactory };
			NotificationDataImpl notifications = new NotificationDataImpl(new XMLParser());
			AnimationTemplateDataImpl animations = new AnimationTemplateDataImpl(new XMLParser());
			TestedAndroidDevicesDataImpl devices = new TestedAndroidDevicesDataImpl(new XMLParser());
			try
			{
				appearance.LoadXMLData();
				items.LoadXMLData();
				battleFields.LoadXMLData();
				skills.LoadXMLData();
				popups.LoadXMLData();
				exp.LoadXMLData();
				classes.LoadXMLData();
				npcs.LoadXMLData();
				classTree.LoadXMLData();
				missions.LoadXMLData();
				challengers.LoadXMLData();
				shops.LoadXMLData();
				notifications.LoadXMLData();
				animations.LoadXMLData();
				devices.LoadXMLData();
			}
			finally
			{
				// The callback is removed in finally, so a throwing load does not leave it
				// collecting messages from later tests.
				Application.RegisterLogCallback(null);
			}

			Assert.Empty(errors);
			Assert.True(appearance.AppearanceTemplateMap.ContainsKey(101));
			Assert.Equal("Stick", items.ItemTemplates[1001].Name);
			// Battle field 1's boundary must contain the origin, and field 2's boundary must be
			// parsed as a CircularBoundary.
			Assert.True(battleFields.BattleFieldTemplates[1].Boundary.IsInside(Vector2.zero));
			Assert.IsType<CircularBoundary>(battleFields.BattleFieldTemplates[2].Boundary);
			Assert.Equal("Heavy Slash", skills.SkillTemplates[10002].Name);
			Assert.NotEmpty(popups.PopupWindowTemplates);
			// Zero experience maps to level 1.
			Assert.Equal(1, exp.GetLevelByExp(0));
			Assert.Equal(16, classes.Count());
			Assert.Equal("Bob the Trainer", npcs.GetNpcTemplate(2001).Name);
			Assert.NotNull(classTree.GetClassBranchTemplate(PlayerClass.NOVICE));
			Assert.NotNull(missions.GetMissionTemplate(3));
			Assert.Equal(3, challengers.Challengers.Count);
			Assert.NotEmpty(shops.BlacksmithItems);
			Assert.NotEmpty(shops.ItemShopItems);
			Assert.Equal(5, notifications.NotificationTemplates.Count);
			Assert.NotEmpty(animations.GetCommonAnimationTemplates());
			Assert.Equal(2, devices.TestedAndroidDeviceSettings.Count);
		}

		[Fact]
		public void FloatsReadTheSameUnderACommaDecimalCulture()
		{
			Application.dataPath = Path.Combine(System.AppContext.BaseDirectory, "Assets");
			PlayerClassDataImpl classes = new PlayerClassDataImpl(new XMLParser());
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// de-DE writes decimals with a comma. The expected 2.5 below therefore shows that
				// the class data's floats are read the same way whatever the current culture is.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				classes.LoadXMLData();
			}
			finally
			{
				// The previous culture is restored even if loading throws, because CurrentCulture
				// stays set for later code on this thread.
				CultureInfo.CurrentCulture = culture;
			}

			Assert.Equal(2.5f, classes.GetPlayerClassTemplate(PlayerClass.THIEF).AttackStatsTemplate.AttackRange);
		}
	}
}
