using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Control;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.Effects.DurationEffects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Rules of a battle turn: the attack fan, the request limits and the clash round score. The
	/// move clamp lives only in PlayerControlGUI.SelectMovePositionButtonEvent, which needs the
	/// battle scene (Main Camera, the character prefab as ghost, the MovementCircle prefab), so it
	/// has no test here.
	/// </summary>
	[Collection("World")]
	public class BattleRuleTests
	{
		private readonly GamePlayer player = DuelingBladesInjector.CharactersDataContainer.ActivePlayer;

		public BattleRuleTests(GameWorld world)
		{
		}

		/// <summary>
		/// The fan as AttackFanFactory builds it, centred on forward: the yaw (degrees, left
		/// negative) of its rim's first and last point and the rim's distances.
		/// </summary>
		private static float[] Rim(Transform fan, out float[] distances)
		{
			Vector3[] rim = fan.GetComponent<MeshFilter>().mesh.vertices.Skip(1).Select(v => fan.TransformPoint(v)).ToArray();
			distances = rim.Select(v => new Vector2(v.x, v.z).magnitude).ToArray();
			return rim.Select(v => (float) (System.Math.Atan2(v.x, v.z) * 180 / System.Math.PI)).ToArray();
		}

		private void AssertFan(Transform fan, float angle, float range)
		{
			float[] distances;
			float[] yaws = Rim(fan, out distances);
			Assert.All(distances, d => Assert.Equal(range, d, 3));
			Assert.Equal(-angle / 2, yaws.First(), 2);
			Assert.Equal(angle / 2, yaws.Last(), 2);
		}

		[Fact]
		public void TheAttackFanSpansTheClassAngleTimesItsModAndTheSkillFansTheirOwn()
		{
			BattleInfo before = player.BattleInfo;
			player.setBattleInfo(new BattleInfo(0, new PlayerStatus(100, 100, 5), Vector3.zero, Quaternion.identity, DuelingBladesInjector.BattleField));
			List<GameObject> fans = new List<GameObject>();
			try
			{
				var factory = DuelingBladesInjector.IAttackFanFactory;
				var stats = player.AttackStats;
				// Children: the critical fan first, then the fan.
				GameObject fan = factory.GenerateAttackFan(player);
				fans.Add(fan);
				AssertFan(fan.transform.GetChild(1), stats.AttackAngle, stats.AttackRange);
				AssertFan(fan.transform.GetChild(0), stats.CriticalAttackAngle, stats.AttackRange);

				// War Cry's effect widens the fan, not its critical part.
				new AttackFanAngleModDurationEffect(1.5f).Start(player);
				fan = factory.GenerateAttackFan(player);
				fans.Add(fan);
				AssertFan(fan.transform.GetChild(1), stats.AttackAngle * 1.5f, stats.AttackRange);
				AssertFan(fan.transform.GetChild(0), stats.CriticalAttackAngle, stats.AttackRange);
				player.BattleInfo.PlayerStatus.AttackFanMod = 1;

				// Quick Slash adds 15 degrees, 0.5 of range and 5 critical degrees to the class's.
				PhysicalSkill quickSlash = (PhysicalSkill) DuelingBladesInjector.SkillData.SkillTemplates[10001];
				fan = factory.GenerateSkillFan(quickSlash, player);
				fans.Add(fan);
				AssertFan(fan.transform.GetChild(1), stats.AttackAngle + 15, stats.AttackRange + 0.5f);
				AssertFan(fan.transform.GetChild(0), stats.CriticalAttackAngle + 5, stats.AttackRange + 0.5f);

				// A grab reaches all round at its own range (Grapple: 2), with no critical part.
				PhysicalSkill grapple = (PhysicalSkill) DuelingBladesInjector.SkillData.SkillTemplates[10003];
				fan = factory.GenerateSkillFan(grapple, player);
				fans.Add(fan);
				Assert.Equal(1, fan.transform.childCount);
				float[] distances;
				float[] yaws = Rim(fan.transform.GetChild(0), out distances);
				Assert.All(distances, d => Assert.Equal(2f, d, 3));
				foreach (float direction in new[] { 0f, 90f, 180f, -90f })
				{
					Assert.Contains(yaws, y => System.Math.Abs(((y - direction) % 360 + 540) % 360 - 180) < 4.5f);
				}
			}
			finally
			{
				fans.ForEach(Object.Destroy);
				if (before != null)
				{
					player.setBattleInfo(before);
				}
			}
		}

		private static UIAtlas atlas;

		/// <summary>
		/// A button as the battle GUI holds it: UIButton, UIButtonScale and a sliced sprite child
		/// whose atlas has the skills' icons.
		/// </summary>
		private static GameObject Button(string name)
		{
			if (atlas == null)
			{
				atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
				atlas.spriteList.AddRange(DuelingBladesInjector.SkillData.SkillTemplates.Values
					.Select(s => new UIAtlas.Sprite { name = s.TextureIconFileName }));
			}
			GameObject button = new GameObject(name);
			button.AddComponent<UIButton>();
			button.AddComponent<UIButtonScale>();
			GameObject background = new GameObject("Background");
			background.transform.parent = button.transform;
			background.AddComponent<UISlicedSprite>().atlas = atlas;
			return button;
		}

		private static void Click(GameObject button)
		{
			UIEventListener.Get(button).onClick(button);
		}

		[Fact]
		public void AChargeIsTheTurnsOnlyRequest()
		{
			// The battle scene's "BattleFieldGUI" with the game's NGUI chooser and its widgets.
			GameObject gui = new GameObject("BattleFieldGUI");
			ActionChooserNGUI chooserGui = gui.AddComponent<ActionChooserNGUI>();
			chooserGui.TurnHintObjects = new ActionChooserNGUI.TurnHintPrompts
			{
				promptPanelParent = new GameObject("Prompts"), attackDirectionPrompt = new GameObject("AttackDirection"),
				attackPrompt = new GameObject("Attack"), defaultStartTurnPrompt = new GameObject("StartTurn"), movePrompt = new GameObject("Move")
			};
			chooserGui.ConfirmPanel = new ActionChooserNGUI.ConfirmPanelPrompt
			{
				ConfirmPanel = new GameObject("ConfirmPanel"), ConfirmButton = Button("Confirm"), ResetButton = Button("ConfirmReset")
			};
			chooserGui.SkillActionObjects = new ActionChooserNGUI.SkillActionGroup
			{
				SkillActionBar = new GameObject("SkillBar"), SkillSliderItems = new GameObject("SkillSlider"),
				btnSkillSlots = Enumerable.Range(0, 8).Select(i => Button("Skill" + i)).ToArray(),
				btnAttackAction = Button("Attack"), btnNoAttackAction = Button("NoAttack")
			};
			chooserGui.RegularActionObjects = new ActionChooserNGUI.RegularActionGroup
			{
				RegularActionBar = new GameObject("ActionBar"), btnMoveAction = Button("Move"), btnChargeAction = Button("Charge"), btnResetAction = Button("Reset")
			};
			PlayerControlGUI control = new GameObject("PlayerControl").AddComponent<PlayerControlGUI>();
			control.player = player;
			ActionChooserController chooser = new GameObject("ActionChooserController").AddComponent<ActionChooserController>();
			RequestHandler requests = DuelingBladesInjector.IRequestHandlerFactory.createRequesthandler();
			chooser.SetRequestHandler(requests);
			chooser.SetPlayer(control);
			try
			{
				chooser.Show(true);
				Click(chooserGui.RegularActionObjects.btnChargeAction);
				Assert.IsType<DefendActionRequest>(Assert.Single(requests.Requests));

				// Move, attack and the equipped skill are off: their clicks add nothing (and would
				// otherwise start choosing on the field).
				Click(chooserGui.RegularActionObjects.btnMoveAction);
				Click(chooserGui.SkillActionObjects.btnAttackAction);
				Click(chooserGui.SkillActionObjects.btnSkillSlots[0]);
				Assert.Single(requests.Requests);
			}
			finally
			{
				chooser.Cleanup();
				Object.Destroy(chooser.gameObject);
				Object.Destroy(control.gameObject);
				Object.Destroy(gui);
			}
		}

		/// <summary>
		/// A tap number as the clash prefab holds it: the number, the growing ring, the target ring
		/// and the result text, run by its PlayMaker state machine.
		/// </summary>
		private static GameObject TapNumber()
		{
			GameObject number = new GameObject("TabNumber");
			number.AddComponent<PlayMakerFSM>();
			new GameObject("OrderNumber").AddComponent<MeshRenderer>().transform.parent = number.transform;
			new GameObject("Ring").transform.parent = number.transform;
			new GameObject("SmallRing").transform.parent = number.transform;
			new GameObject("ResultNumber").AddComponent<TextMesh>().transform.parent = number.transform;
			return number;
		}

		[Fact]
		public void EachTappedRoundScoresHundredLessTheRingsRelativeMissAndTheGameSumsThem()
		{
			GameObject camera = new GameObject("ClashCamera(Clone)");
			camera.AddComponent<Camera>();
			GameObject prefab = TapNumber();
			TapNumbersMinigame game = new GameObject("TapNumbers").AddComponent<TapNumbersMinigame>();
			game.MinTime = game.MaxTime = 10;
			game.NumberMaterials = new Material[2];
			game.Locations = new[] { new GameObject("Location0"), new GameObject("Location1") };
			game.TabNumberPrefab = prefab;
			MiniGameStarter starter = new GameObject("MiniGameStarter").AddComponent<MiniGameStarter>();
			try
			{
				game.StartGame(starter);
				// Tapped at 0.9 of the target ring: 90; then at 1.2: 80.
				foreach (float ringScale in new[] { 0.9f, 1.2f })
				{
					Transform number = game.transform.Cast<Transform>()
						.Single(t => t.gameObject.active && t.FindChild("ResultNumber").GetComponent<TextMesh>().text == "");
					number.FindChild("Ring").localScale = Vector3.one * ringScale;
					game.ClickedOnRing();
				}
				Assert.Equal(new[] { "90", "80" }, game.transform.Cast<Transform>()
					.Select(t => t.FindChild("ResultNumber").GetComponent<TextMesh>().text).Where(s => s != "").OrderByDescending(s => s));
				Assert.Equal(170, starter.Score);
			}
			finally
			{
				foreach (GameObject o in new[] { camera, prefab, game.gameObject, starter.gameObject }.Concat(game.Locations))
				{
					Object.Destroy(o);
				}
			}
		}
	}
}
