/*
 * Draws the battle-room HUD with Unity's immediate-mode GUI. It shows the local player's panel,
 * bars, labels, class icon, turn timer, turn counter and buff icons, plus an enemy panel with its
 * own bars, name and class icon. OnGUI scales a layout authored for a 640-pixel-tall screen and
 * calls the Draw methods. Those methods read values through Get methods that fall back to the
 * inspector's TestValues when no player or enemy is set, so the layout can be previewed in the
 * editor. Update takes a one-off avatar snapshot once the player's creature exists. The overridden
 * TURN_STARTED, SET_TURNS_LEFT, ACTION_CHOOSE_END and SET_ENEMY calls set the timer, turn and
 * enemy state that the next OnGUI pass reads.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

namespace Assets.Scripts.src.com.calvotra.duelingblades.BattleRoom
{
    /// <summary>
    /// Start, Update and OnGUI also run in the editor; there Start leaves player null, so the Get
    /// methods return TestValues data and the HUD shows a preview.
    /// </summary>
    [ExecuteInEditMode]
    public class BattleRoomHudUnity : BattleRoomHud
    {

        /// <summary>
        /// Assigned to GUI.skin on every OnGUI pass; the style names in GUIStyles are looked up in
        /// this skin when DrawLabel passes them as strings.
        /// </summary>
        public GUISkin m_guiSkin;

        /// <summary>
        /// Enemy panel pieces: the enemy background and class icon take their y offsets from the
        /// top of the virtual screen, while the enemy bars go through DrawBar and measure y from
        /// the bottom.
        /// </summary>
        public BackGroundGroup EnemyHudBackground;
        public EnemyHpGroup EnemyHpBar;
        public EnemyEpGroup EnemyEpBar;
        public PlayerClassGroup EnemyClass;
        public Vector2 EnemyNameOffset;

        /// <summary>
        /// Offsets in virtual-screen pixels; y is measured up from the bottom edge, because each
        /// draw call uses nativeVerticalResolution minus y.
        /// </summary>
        public Vector2 LevelOffset;
        public Vector2 PlayerNameOffset;
        public Vector2 PlayerAvatarOffset;
        public Vector2 BpPointsOffset;

        public BackGroundGroup Background;
        public HpGroup HpBar;
        public EpGroup EpBar;
        public ExpGroup ExpBar;

        public PlayerClassGroup PlayerClass;

        public TextGUIStylesGroup GUIStyles;
        public CountersGroup Counters;
        public PlayerBuffsGroup PlayerBuffs;

        /// <summary>
        /// Fallback values shown whenever player, or for enemy values enemy, is null.
        /// </summary>
        public TestValuesGroup TestValues;
        /// <summary>
        /// Prefab with a child Camera that has a target RenderTexture; CreateAvatarTexture
        /// instantiates it once to take the avatar snapshot.
        /// </summary>
        public GameObject HudAvatarCameraTemplate;

        /// <summary>
        /// Cached class icons and avatar snapshot; once non-null they are reused, and nothing here
        /// clears them.
        /// </summary>
        private Texture2D playerClassIconTexture;
        private Texture2D enemyClassIconTexture;
        private Texture2D playerAvatarTexture;

        /// <summary>
        /// Null in the editor, and editorEnvironment treats that as preview mode.
        /// </summary>
        private GamePlayer player;
        private GameCreature enemy;

        /// <summary>
        /// Captured together with enemy by whichever SET_ENEMY overload is called, from the
        /// concrete NPC or player type.
        /// </summary>
        private PlayerClass enemyClass;

        private string enemyName;

        /// <summary>
        /// Turn timing state written by TURN_STARTED and SET_TURNS_LEFT: timeForActionChoose is
        /// whole seconds and turnStartTime is the Time.time at which the turn began. Both stay zero
        /// until the first TURN_STARTED.
        /// </summary>
        private byte timeForActionChoose;
        private byte turnsLeft;
        private float turnStartTime;

        /// <summary>
        /// displayTimer is cleared by ACTION_CHOOSE_END or when the countdown reaches zero;
        /// gameStarted only ever becomes true, on the first TURN_STARTED.
        /// </summary>
        private bool displayTimer;
        private bool gameStarted;

        /// <summary>
        /// Height of the virtual canvas the layout is authored for; OnGUI scales it to
        /// Screen.height, and every y position is flipped against it.
        /// </summary>
        public float nativeVerticalResolution = 640;

        private void Start()
        {
            // The active player is taken from the injector only outside the scene editor;
            // otherwise player stays null and the HUD runs on TestValues.
            if (!SceneEditorUtil.Is_SceneEditorRuntime())
            {
                CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
                player = charactersDataContainer.ActivePlayer;
            }
        }

        private void Update()
        {
            
            //setup local player avatar
            if (playerAvatarTexture == null && playerCreatureFullyLoaded())
            {
                // Polled every frame until the creature object exists; after the first snapshot
                // the null check stops further captures, so the avatar is a still image taken
                // once.
                playerAvatarTexture = CreateAvatarTexture(HudAvatarCameraTemplate, player.CreatureGameObject.transform);
                Debug.Log("Successfully created player avatar.");
            }
        }

        private void OnGUI() {
        
            GUI.skin = m_guiSkin;
            GUI.depth = GuiUtil.GUI_LAYER_2;
            // Uniform scale of Screen.height / 640 on both axes: on a 1080-pixel-tall screen the
            // factor is 1.6875, so the 685-wide player panel covers about 1156 real pixels. The
            // virtual width is Screen.width divided by the same factor.
            GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, 
                             new Vector3(Screen.height / nativeVerticalResolution, Screen.height / nativeVerticalResolution, 1));

            // Player elements draw once BattleInfo exists, or in preview mode; this gate keeps the
            // max-HP, EP and buff getters from reading player.BattleInfo while it is null.
            if (playerFullyLoaded() || editorEnvironment())
            {
                // The avatar appears only after Update has made the snapshot, so the first frames
                // draw the panel without it.
                if (playerAvatarTexture != null)
                {
                    DrawPlayerAvatar();
                }
                DrawPlayerInfoHUD(Background.BackGroundOffset, Background.BackGround);
                DrawHPBar();
                DrawEPBar();
                DrawExpBar();
                DrawPlayerName();
                DrawLevel();
                DrawPlayerClassIcon();
                DrawBpPoints();
                DrawCounters();
                DrawBuffs();
            }

            // In a live battle the enemy panel stays hidden until a SET_ENEMY call; in preview it
            // draws from TestValues.
            if (enemyFullyLoaded() || editorEnvironment())
            {
                DrawEnemyInfoHUD(EnemyHudBackground);
                DrawEnemyHPBar();
                DrawEnemyEPBar();
                DrawEnemyName();
                DrawEnemyClassIcon();
            }
        }

        //private methods

        private Texture2D CreateAvatarTexture(GameObject cameraTemplate, Transform cameraParent)
        {
            // The camera is attached to the given transform with zero local position and rotation,
            // so the framing comes from the template's own child layout.
            GameObject avatarCamera = (GameObject)Instantiate(cameraTemplate);
            Camera camera = avatarCamera.GetComponentInChildren<Camera>();
            avatarCamera.transform.parent = cameraParent;
            avatarCamera.transform.localRotation = Quaternion.identity;
            avatarCamera.transform.localPosition = Vector3.zero;
            
            // Renders a single frame into the camera's targetTexture; the template must supply
            // one, because it is read immediately afterwards.
            camera.Render();

            RenderTexture renderTexture =  camera.targetTexture;
            Texture2D result = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            // ReadPixels copies from whichever RenderTexture is active, so the target is made
            // active first and reset to null afterwards.
            RenderTexture.active = renderTexture;
            result.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            result.Apply();

            RenderTexture.active = null;
            // The render texture is released and the camera object destroyed; only the RGB24 copy
            // in result remains.
            renderTexture.Release();
            Destroy (avatarCamera);
            return result;
        }

        /// <summary>
        /// Preview mode depends only on player being null; the enemy state plays no part.
        /// </summary>
        private bool editorEnvironment()
        {
            return player == null;
        }

        private bool playerFullyLoaded()
        {
            return player != null && player.BattleInfo != null;
        }

        /// <summary>
        /// Gate for the avatar snapshot, which needs the creature's transform as the parent of the
        /// camera.
        /// </summary>
        private bool playerCreatureFullyLoaded()
        {
            return player != null && player.CreatureGameObject != null && player.CreatureGameObject.transform != null;
        }

        private bool enemyFullyLoaded()
        {
            return enemy != null;
        }

        private void DrawPlayerAvatar()
        {
            // Anchored from the bottom-left: y = 640 − texture height − offset y, so a 120-tall
            // snapshot with offset y 10 has its top edge at 510.
            GUI.DrawTexture(new Rect(PlayerAvatarOffset.x, nativeVerticalResolution - playerAvatarTexture.height - PlayerAvatarOffset.y, playerAvatarTexture.width, playerAvatarTexture.height), playerAvatarTexture);
        }

        private void DrawPlayerInfoHUD(Vector2 pos, Texture2D image)
        {
            // The panel is stretched to a fixed 685×181 rectangle, but its top edge is placed
            // using the texture's own height.
            GUI.DrawTexture(new Rect(pos.x, nativeVerticalResolution - image.height - pos.y, 685, 181), image);
        }
	
        private void DrawEnemyInfoHUD(BackGroundGroup backgroundGroup)
        {
            // The enemy panel uses the offset as a top-left position and the texture's native
            // size, with no bottom-based flip.
            GUI.DrawTexture(new Rect(backgroundGroup.BackGroundOffset.x, backgroundGroup.BackGroundOffset.y, backgroundGroup.BackGround.width, backgroundGroup.BackGround.height), backgroundGroup.BackGround);
        }

        private void DrawPlayerName()
        {
            DrawLabel(PlayerNameOffset, GetPlayerName(), GUIStyles.PlayerNameStyle);
        }

        private void DrawEnemyName()
        {
            DrawLabel(EnemyNameOffset, GetEnemyName(), GUIStyles.EnemyNameStyle);
        }

        private void DrawBpPoints()
        {
            // Concatenating with string.Empty turns the int into text.
            DrawLabel(BpPointsOffset, string.Empty + GetBp(), GUIStyles.PlayerBpStyle);
        }

        private void DrawLevel()
        {
            string level = player == null ? string.Empty + TestValues.Level : player.PlayerCommonData.Level.ToString();
            DrawLabel(LevelOffset, level, GUIStyles.PlayerLevelStyle);
        }

        private void DrawPlayerClassIcon()
        {
            Texture2D texture = GetPlayerClassIcon();
            // Icon size is the texture size times IconScale, truncated to whole pixels: a 64-pixel
            // icon at scale 0.75 becomes 48. Like the bars, y is flipped from the bottom without
            // subtracting the icon height.
            GUI.DrawTexture(
                new Rect(PlayerClass.PlayerClassIconOffset.x,
                    nativeVerticalResolution - PlayerClass.PlayerClassIconOffset.y,
                    (int) (texture.width*PlayerClass.IconScale),
                    (int) (texture.height*PlayerClass.IconScale)),
                texture);
        }

        private void DrawEnemyClassIcon()
        {
            Texture2D texture = GetEnemyClassIcon();
            // The enemy icon uses the offset directly as its top-left position.
            GUI.DrawTexture(
                new Rect(EnemyClass.PlayerClassIconOffset.x,
                    EnemyClass.PlayerClassIconOffset.y,
                    (int)(texture.width * EnemyClass.IconScale),
                    (int)(texture.height * EnemyClass.IconScale)),
                texture);
        }

        private void DrawHPBar()
        {
            // HP and EP bars pass margins as true, while DrawExpBar passes false so the experience
            // fill spans the whole texture width.
            DrawBar(HpBar.HPOffset, HpBar.HPemptyTexture, HpBar.HPtexture, GetHpPercent(), true);
            string msg = GetCurrentHp() + "/" + GetMaxHp();
            DrawLabel(HpBar.HpMessageOffset, msg);
        }

        private void DrawEnemyHPBar()
        {
            // Enemy bars have no empty-frame texture, and their full width comes from
            // HpBarMaxWidth rather than from the texture.
            DrawBar(EnemyHpBar.HpOffset, EnemyHpBar.HpBarMaxWidth, EnemyHpBar.HpTexture, GetEnemyHpPercent(), true);
            string msg = GetCurrentEnemyHp() + "/" + GetMaxEnemyHp();
            DrawLabel(EnemyHpBar.HpMessageOffset, msg);
        }

        private void DrawEPBar()
        {
            DrawBar(EpBar.EPOffset, EpBar.EPemptyTexture, EpBar.EPtexture, GetEpPercent(), true);
            string msg = GetCurrentEp() + "/" + GetMaxEp();
            DrawLabel(EpBar.EpMessageOffset, msg);
        }

        private void DrawEnemyEPBar()
        {
            DrawBar(EnemyEpBar.EpOffset, EnemyEpBar.EpBarMaxWidth, EnemyEpBar.EpTexture, GetEnemyEpPercent(), true);
            string msg = GetCurrentEnemyEp() + "/" + GetMaxEnemyEp();
            DrawLabel(EnemyEpBar.EpMessageOffset, msg);
        }

        private void DrawExpBar()
        {
            DrawBar(ExpBar.ExpOffset, ExpBar.ExpEmptyTexture, ExpBar.ExpTexture, GetExpPercent(), false);
            string msg = GetExp() + "/" + GetExpForNextLevel();
            DrawLabel(ExpBar.ExpMessageOffset, msg);
        }

        /// <summary>
        /// Draws the empty texture at full size, then the fill on top. With margins the fill starts
        /// 2 pixels to the right and is 4 pixels narrower: a 204-wide texture at 37 percent gives
        /// (204 − 4) × 37 / 100 = 74 pixels by integer division.
        /// </summary>
        private void DrawBar(Vector2 offset, Texture2D emptyTexture, Texture2D normalTexture, int percent, bool margins)
        {
            GUI.DrawTexture(new Rect(offset.x, nativeVerticalResolution - offset.y, emptyTexture.width, emptyTexture.height), emptyTexture);
            int realTextureWidth = margins ? normalTexture.width - 4 : normalTexture.width;
            GUI.DrawTexture(new Rect(margins ? offset.x + 2 : offset.x, nativeVerticalResolution - offset.y, realTextureWidth * percent / 100, normalTexture.height), normalTexture, ScaleMode.StretchToFill, true, realTextureWidth * percent / (100 * normalTexture.height));
        }

        private void DrawBar(Vector2 offset, Texture2D normalTexture, int percent, bool margins)
        {
            int realTextureWidth = margins ? normalTexture.width - 4 : normalTexture.width;
            GUI.DrawTexture(new Rect(margins ? offset.x + 2 : offset.x, nativeVerticalResolution - offset.y, realTextureWidth * percent / 100, normalTexture.height), normalTexture, ScaleMode.StretchToFill, true, realTextureWidth * percent / (100 * normalTexture.height));
        }

        /// <summary>
        /// Variant for enemy bars: the full-width reference is maxWidth, so the fill texture is
        /// stretched to maxWidth × percent / 100, less 4 with margins, whatever its own width.
        /// </summary>
        private void DrawBar(Vector2 offset, int maxWidth, Texture2D normalTexture, int percent, bool margins) 
        {
            int realTextureWidth = margins ? maxWidth - 4 : maxWidth;
            GUI.DrawTexture(new Rect(margins ? offset.x + 2 : offset.x, nativeVerticalResolution - offset.y, realTextureWidth * percent / 100, normalTexture.height), normalTexture, ScaleMode.StretchToFill, true, realTextureWidth * percent / (100 * normalTexture.height));
        }

        private void DrawCounters()
        {
            // The counters background, timer label, timer bar and turn label all use
            // CountersOffset as their origin, with their own offsets added.
            DrawTexture(Counters.CountersOffset, Counters.BackGround, 100);
            string msg = GetRoundTimerValue();
            DrawLabel(Counters.CountersOffset + Counters.TimerOffset, msg, GUIStyles.TimerStyle);
            // Timer bar width as a percentage of the turn's choose time: 6 seconds left of 15
            // gives 100 × 6 / 15 = 40. Before the first turn the divisor is 1 and the remaining
            // time clamps to 0, so the bar has zero width.
            int width = 100 * GetTimeToRoundEnd() / GetTimeForActionChoose();
            DrawTexture(Counters.CountersOffset + Counters.TimerBarOffset, Counters.TimerBarTexture, width);
            string turnsToEnd = GetTurnsToEnd();
            DrawLabel(Counters.CountersOffset + Counters.TurnCounterOffset, turnsToEnd, GUIStyles.TurnCounterStyle);
        }

        private void DrawBuffs()
        {
            List<Texture2D> buffs = GetBuffs();
            int index = 0;
            foreach (Texture2D buff in buffs)
            {
                // Buff n is drawn at Location + n × NextOffset, so the third icon sits two steps
                // from Location.
                DrawTexture(PlayerBuffs.Location + PlayerBuffs.NextOffset*index, buff, 100);
                index++;
            }
        }

        /// <summary>
        /// Fixed 200×20 label box with its top at 640 minus pos.y. A null style uses the skin's
        /// default label; a name is converted to a GUIStyle looked up in GUI.skin, which is why
        /// OnGUI sets m_guiSkin first.
        /// </summary>
        private void DrawLabel(Vector2 pos, string text, string style = null)
        {
            float y = nativeVerticalResolution - pos.y;
            int width = 200;
            int height = 20;
            if (style == null)
            {
                GUI.Label(new Rect(pos.x, y, width, height), text);
            }
            else
            {
                GUI.Label(new Rect(pos.x, y, width, height), text, style);
            }
        }

        /// <summary>
        /// The image is squeezed horizontally to widthPercent of its width rather than cropped; at
        /// 100 it is drawn at its native size.
        /// </summary>
        private void DrawTexture(Vector2 pos, Texture2D image, int widthPercent)
        {
            GUI.DrawTexture(
                new Rect(pos.x, nativeVerticalResolution - pos.y, image.width*widthPercent/100, image.height),
                image, ScaleMode.StretchToFill, true, image.width*widthPercent/(100*image.height));
        }

        private int GetHpPercent()
        {
            // Integer percentage, truncated: 45 of 120 HP gives 4500 / 120 = 37. Only the lower
            // end is clamped, so negative HP shows as 0.
            int percent = GetCurrentHp()*100/GetMaxHp();
            if (percent < 0)
            {
                percent = 0;
            }
            return percent;
        }

        private int GetEnemyHpPercent()
        {
            int percent = GetCurrentEnemyHp() * 100 / GetMaxEnemyHp();
            if (percent < 0)
            {
                percent = 0;
            }
            return percent;
        }

        private int GetCurrentHp()
        {
            // Current HP also falls back to TestValues while BattleInfo is still null; the max-HP
            // and EP getters check only for a null player and rely on OnGUI's load gate.
            return player == null || player.BattleInfo == null
                ? TestValues.CurrentHp
                : player.BattleInfo.PlayerStatus.CurrentHp;
        }

        private int GetCurrentEnemyHp()
        {
            return enemy == null || enemy.BattleInfo == null
                ? TestValues.CurrentEnemyHp
                : enemy.BattleInfo.PlayerStatus.CurrentHp;
        }

        private int GetMaxHp()
        {
            return player == null 
                ? TestValues.MaxHp 
                : player.BattleInfo.PlayerStatus.MaxHp;
        }

        private int GetMaxEnemyHp()
        {
            return enemy == null
                ? TestValues.MaxEnemyHp
                : enemy.BattleInfo.PlayerStatus.MaxHp;
        }

        private int GetEpPercent()
        {
            int percent = GetCurrentEp() * 100 / GetMaxEp();
            if (percent < 0)
            {
                percent = 0;
            }
            return percent;
        }

        private int GetEnemyEpPercent()
        {
            int percent = GetCurrentEnemyEp() * 100 / GetMaxEnemyEp();
            if (percent < 0)
            {
                percent = 0;
            }
            return percent;
        }

        private int GetCurrentEp()
        {
            return player == null 
                ? TestValues.CurrentEp 
                : player.BattleInfo.PlayerStatus.CurrentEp;
        }

        private int GetCurrentEnemyEp()
        {
            return enemy == null
                ? TestValues.CurrentEnemyEp
                : enemy.BattleInfo.PlayerStatus.CurrentEp;
        }

        private int GetMaxEp()
        {
            return player == null 
                ? TestValues.MaxEp 
                : player.BattleInfo.PlayerStatus.MaxEp;
        }

        private int GetMaxEnemyEp()
        {
            return enemy == null
                ? TestValues.MaxEnemyEp
                : enemy.BattleInfo.PlayerStatus.MaxEp;
        }

        private int GetExpPercent()
        {
            // Preview computes the percentage from TestValues, so the defaults of 0 out of 10 give
            // 0; in play the ready-made Exp.Percent is used.
            return player == null 
                ? TestValues.Exp*100/TestValues.ExpForNextLevel
                : player.PlayerCommonData.Exp.Percent;
        }

        private int GetExp()
        {
            return player == null 
                ? TestValues.Exp 
                : player.PlayerCommonData.Exp.ExpGainedOnThisLevel;
        }

        private int GetExpForNextLevel()
        {
            return player == null 
                ? TestValues.ExpForNextLevel 
                : player.PlayerCommonData.Exp.ExpForNextLevel;
        }

        private int GetBp()
        {
            return player == null 
                ? TestValues.Bp 
                : player.PlayerCommonData.Bp;
        }

        private string GetPlayerName()
        {
            return player == null
                ? TestValues.PlayerName
                : player.PlayerCommonData.Name;
        }

        private string GetEnemyName()
        {
            return enemy == null
                ? TestValues.EnemyName
                : enemy.Name;
        }

        private List<Texture2D> GetBuffs()
        {
            if (player == null)
            {
                if (TestValues.BuffIcons == null)
                {
                    // Preview copies the inspector's TestBuffs array into a list once and reuses
                    // that list on later frames.
                    TestValues.BuffIcons = new List<Texture2D>(TestValues.TestBuffs);
                }
                return TestValues.BuffIcons;
            }
            
            // In play the icon list comes directly from BattleInfo.AffectingSkills.
            return player.BattleInfo.AffectingSkills.AffectingSkillsIcons;
        }

        private Texture2D GetPlayerClassIcon()
        {
            // The first loaded icon is cached, so in play the player's class is read only once.
            if (playerClassIconTexture != null)
            {
                return playerClassIconTexture;
            }

            PlayerClass playerClass = player == null ? TestValues.PlayerClass : player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
            string iconName = ClassToIconNameMapper.GetIconNameByClass(playerClass);
            // Loaded from a Resources folder by path. Resources.Load returns null for a missing
            // path, in which case nothing is cached and the load repeats on the next call.
            string iconName1 = "Textures/PlayerClassIcons/frame_class_" + iconName;
            playerClassIconTexture = (Texture2D)Resources.Load(iconName1);
            return playerClassIconTexture;
        }

        private Texture2D GetEnemyClassIcon()
        {
            if (enemyClassIconTexture != null)
            {
                return enemyClassIconTexture;
            }

            // In play the class captured by SET_ENEMY is used; because of the cache, a later
            // SET_ENEMY does not change an icon that is already loaded.
            PlayerClass playerClass = enemy == null ? TestValues.EnemyClass : enemyClass;
            string iconName = ClassToIconNameMapper.GetIconNameByClass(playerClass);
            string iconName1 = "Textures/PlayerClassIcons/frame_class_" + iconName;
            enemyClassIconTexture = (Texture2D)Resources.Load(iconName1);
            return enemyClassIconTexture;
        }

        private string GetRoundTimerValue()
        {
            if (player == null)
            {
                return TestValues.Timer.ToString();
            }
            
            // Once the countdown reaches 0 the flag is cleared, so the label stays blank until the
            // next TURN_STARTED, even though GetTimeToRoundEnd keeps returning 0.
            if (displayTimer)
            {
                int timeToRoundEnd = GetTimeToRoundEnd();
                if (timeToRoundEnd <= 0)
                {
                    displayTimer = false;
                    return string.Empty;
                }

                return timeToRoundEnd.ToString();
            }
            
            return string.Empty;
        }

        private string GetTurnsToEnd()
        {
            if (player == null)
            {
                return TestValues.TurnsLeft.ToString();
            }

            // The turn count stays blank until the first TURN_STARTED, even if SET_TURNS_LEFT was
            // called earlier.
            if (!gameStarted)
            {
                return string.Empty;
            }

            return GetTurnsLeft().ToString();
        }

        private int GetTimeToRoundEnd()
        {
            if (player == null)
            {
                return TestValues.Timer;
            }

            // Elapsed time is truncated to whole seconds: a 15-second turn started at Time.time
            // 100.0 shows 11 at 104.7, since (int)4.7 = 4. Negative results are floored at 0.
            int timeTillRoundEnd = timeForActionChoose - (int) (Time.time - turnStartTime);
            if (timeTillRoundEnd < 0)
            {
                timeTillRoundEnd = 0;
            }
            return timeTillRoundEnd;
        }

        private int GetTimeForActionChoose()
        {
            if (player == null)
            {
                // Preview divisor for the timer bar; with the default TestValues.Timer of 5 the
                // bar is 100 × 5 / 15 = 33 percent wide.
                return 15;
            }
            if (!gameStarted)
            {
                // Returning 1 before the first turn keeps DrawCounters from dividing by zero,
                // because timeForActionChoose is still 0 then.
                return 1;
            }
            return timeForActionChoose;
        }

        private byte GetTurnsLeft()
        {
            if (player == null)
            {
                return 50;
            }
            return turnsLeft;
        }

        /// <summary>
        /// Starts a new countdown by recording the allowed seconds and the current Time.time, and
        /// turns the timer label back on.
        /// </summary>
        public override void TURN_STARTED(byte actionChooseTime)
        {
            gameStarted = true;
            timeForActionChoose = actionChooseTime;
            turnStartTime = Time.time;
            displayTimer = true;
        }

        public override void SET_TURNS_LEFT(byte turnsLeft)
        {
            this.turnsLeft = turnsLeft;
        }

        /// <summary>
        /// Hides only the countdown label; the timer bar still shrinks according to
        /// GetTimeToRoundEnd.
        /// </summary>
        public override void ACTION_CHOOSE_END()
        {
            displayTimer = false;
        }
        
        public override void SET_ENEMY(GameNpc enemy)
        {
            this.enemy = enemy;
            // NPC enemies take their class from the NPC's template.
            enemyClass = enemy.Template.PlayerClass;
            Debug.Log ("Set enemy NPC in BattleRoomHud.");
        }

        public override void SET_ENEMY( GamePlayer enemy)
        {
            this.enemy = enemy;
            // Player enemies take their class from their class template.
            enemyClass = enemy.PlayerCommonData.PlayerClassTemplate.PlayerClass;
            Debug.Log ("Set enemy player in BattleRoomHud.");
        }
        
        public override void DisplayResultsInfo(sbyte winnerId, bool timedOut, CalvoTra.DuelingBlades.BattleRoom.PacketData.RewardsPacketData rewardInfo)
        {
        }


        /// <summary>
        /// Inspector-editable values for the editor preview; the getters read from here whenever
        /// player or enemy is null.
        /// </summary>
        [System.Serializable]
        public class TestValuesGroup
        {
            public int MaxHp = 100;
            public int CurrentHp;

            public int MaxEnemyHp = 100;
            public int CurrentEnemyHp;

            public int MaxEp = 10;
            public int CurrentEp;

            public int MaxEnemyEp = 10;
            public int CurrentEnemyEp;

            public int Bp;
            public int Exp;
            public int ExpForNextLevel = 10;
            public int Timer = 5;
            public int TurnsLeft = 48;
            public int Level;
            public string PlayerName;
            public string EnemyName;
            public PlayerClass PlayerClass;
            public PlayerClass EnemyClass;
            public Texture2D[] TestBuffs;

            internal List<Texture2D> BuffIcons;
        }

        [System.Serializable]
        public class BackGroundGroup
        {
            public Texture2D BackGround;
            public Vector2 BackGroundOffset;
        }

        [System.Serializable]
        public class HpGroup
        {
            public Vector2 HPOffset;
            public Texture2D HPemptyTexture;
            public Texture2D HPtexture;
            public Vector2 HpMessageOffset;
        }

        [System.Serializable]
        public class EnemyHpGroup
        {
            public Vector2 HpOffset;
            public Texture2D HpTexture;
            /// <summary>
            /// Width in pixels that the enemy fill reaches at 100 percent.
            /// </summary>
            public int HpBarMaxWidth;
            public Vector2 HpMessageOffset;
        }

        [System.Serializable]
        public class EpGroup
        {
            public Vector2 EPOffset;
            public Texture2D EPemptyTexture;
            public Texture2D EPtexture;
            public Vector2 EpMessageOffset;
        }

        [System.Serializable]
        public class EnemyEpGroup
        {
            public Vector2 EpOffset;
            public Texture2D EpTexture;
            public int EpBarMaxWidth;
            public Vector2 EpMessageOffset;
        }

        [System.Serializable]
        public class ExpGroup
        {
            public Vector2 ExpOffset;
            public Texture2D ExpEmptyTexture;
            public Texture2D ExpTexture;
            public Vector2 ExpMessageOffset;
        }

        [System.Serializable]
        public class PlayerClassGroup
        {
            public Vector2 PlayerClassIconOffset;
            /// <summary>
            /// Multiplier on the icon texture's pixel size, 1 by default.
            /// </summary>
            public float IconScale = 1f;
        }

        [System.Serializable]
        public class TextGUIStylesGroup
        {
            /// <summary>
            /// Names of styles in m_guiSkin, converted to GUIStyle by name when drawn.
            /// </summary>
            public string PlayerNameStyle;
            public string PlayerLevelStyle;
            public string PlayerBpStyle;
            public string EnemyNameStyle;
            public string TimerStyle;
            public string TurnCounterStyle;
        }

        [System.Serializable]
        public class CountersGroup
        {
            /// <summary>
            /// The other offsets in this group are relative to CountersOffset, which is itself
            /// measured from the bottom of the virtual screen.
            /// </summary>
            public Vector2 CountersOffset;
            public Vector2 TurnCounterOffset;
            public Vector2 TimerOffset;
            public Texture2D BackGround;
            public Texture2D TimerBarTexture;
            public int TimerBarWidth;
            public Vector2 TimerBarOffset;
   
        }

        [System.Serializable]
        public class PlayerBuffsGroup
        {
            public Vector2 Location;
            public Vector2 NextOffset;
        }
    }
}
