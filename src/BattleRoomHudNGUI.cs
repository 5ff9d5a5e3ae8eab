/*
 * Drives an NGUI battle HUD made of player and opponent frames, a turn timer and turn counter, and
 * an animated reward window. Update refreshes the frames on a 0.1-second tick and handles the
 * escape key and reward count-ups every frame. Turn and enemy data arrive through the
 * BattleRoomHud overrides; DisplayResultsInfo fills the reward window and queues Exp, Bp and Gold
 * count-ups, which AnimateRewardMenu plays one after another with a pause between them. When
 * player is null, which Start leaves so in scene-editor runtime, the getters fall back to the
 * Inspector-editable TestValues so the layout can be previewed.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options.Buttons;
using CalvoTra.DuelingBlades.SlotMachine;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

public class BattleRoomHudNGUI : BattleRoomHud
{
    /// <summary>
    /// Fallback figures shown whenever player, or for opponent values enemy, is null.
    /// </summary>
    public TestValuesGroup TestValues;
    public TimeAndTurnsPanel timeTurnsPanel;
    public PlayerFrame playerFrame;
    public OpponentFrame opponentFrame;
    public RewardFrame rewardFrame;

    private readonly BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
    private readonly BattleField battleField = DuelingBladesInjector.BattleField;
    private readonly ILoadLevelUtil loadLevelUtil = DuelingBladesInjector.ILoadLevelUtil;
    private readonly CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
    private readonly PopupService popupService = DuelingBladesInjector.PopupService;
    private readonly SlotMachineService slotMachineService = DuelingBladesInjector.SlotMachineService;

    /// <summary>
    /// Reward count-ups in play order; currentCountUpIndex points at the running one, and
    /// pauseUpdate stops ticking while waiting between groups and after the last.
    /// </summary>
    private readonly List<CountUpHandler> countUpHandlersQueue = new List<CountUpHandler>();

    private GamePlayer player;
    private GameCreature enemy;
    private PlayerClass enemyClass;
    private string enemyName;
    private byte timeForActionChoose;
    private byte turnsLeft;
    /// <summary>
    /// Time.time at TURN_STARTED; the countdown is measured from here.
    /// </summary>
    private float turnStartTime;
    private bool displayTimer;
    private bool gameStarted;
    private bool pauseUpdate;
    private int currentCountUpIndex;
    private float currentCountUpDelay;

    /// <summary>
    /// Null until DisplayResultsInfo runs; the escape key uses this to tell the battle from the
    /// result screen.
    /// </summary>
    private OnCloseResultWindowHandler closeResultWindowHandler;

    [System.Serializable]
    public class TestValuesGroup
    {
        public int CurrentHp;
        public int MaxHp = 100;
        public int CurrentEnemyHp;
        public int MaxEnemyHp = 100;
        public int CurrentEp;
        public int MaxEp = 10;
        public int CurrentEnemyEp;
        public int MaxEnemyEp = 10;
        public int Bp;
        public int Exp;
        public int Level;
        public int ExpForNextLevel = 10;
        public int Timer = 5;
        public int TurnsLeft = 48;
        public string PlayerName;
        public string EnemyName;
        public PlayerClass PlayerClass;
        public PlayerClass EnemyClass;
        public Texture2D[] TestBuffs;
        internal List<Texture2D> BuffIcons;
    }

    [System.Serializable]
    public class TimeAndTurnsPanel
    {
        public UILabel lblTime;
        public UIFilledSprite fillTime;
        public UILabel lblTUrns;
        public UIFilledSprite fillTurns;
    }

    [System.Serializable]
    public class OpponentFrame
    {
        public UILabel lblName;
        public UIFilledSprite fillHealth;
        public UIFilledSprite fillEP;
        public UILabel lblHPDisplay;
        public UILabel lblHPMaxDisplay;
        public UILabel lblEPDisplay;
        public UILabel lblEPMaxDisplay;
    }

    [System.Serializable]
    public class PlayerFrame
    {
        public UILabel lblName;
        public UILabel lblLevel;
        public UILabel lblBattlePoints;
        public UIFilledSprite fillHealth;
        public UIFilledSprite fillEP;
        public UIFilledSprite fillExp;
        public UILabel lblHPDisplay;
        public UILabel lblHPMaxDisplay;
        public UILabel lblEPDisplay;
        public UILabel lblEPMaxDisplay;
    }

    [System.Serializable]
    public class RewardFrame
    {
        public GameObject RewardMenuRoot;
        public UILabel lblExp;
        public UILabel lblBp;
        public UILabel lblGold;
        public UIButton btnExit;
        public UISprite spriteVictory;
        public UISprite spriteTie;
        public UISprite spriteDefeat;
        /// <summary>
        /// Seconds per count-up step; each step adds CountUpHandler's increment of 3.
        /// </summary>
        public float updateAnimationTime;
        public float delayBetweenGroups = .75f;
        public AudioClip coinSound;
    }

    private void Start()
    {
        // In scene-editor runtime player stays null and the HUD shows TestValues.
        if (!SceneEditorUtil.Is_SceneEditorRuntime())
        {
            player = charactersDataContainer.ActivePlayer;
        }
    }

    /// <summary>
    /// Frames are refreshed every 0.1 seconds rather than every frame.
    /// </summary>
    private float fUpdateTimer = 0.1f;
    private float now = 0.0f;

    public void Update()
    {
        now += Time.deltaTime;
        if (now >= fUpdateTimer)
        {
            // Subtracting instead of zeroing keeps the overshoot so the tick rate does not drift;
            // for example, now at 0.13 leaves 0.03 toward the next tick.
            now = now - fUpdateTimer;
            UpdatePlayerFrame();

            // Opponent values are read straight from enemy.BattleInfo, so this frame waits until
            // SET_ENEMY has run.
            if (enemyFullyLoaded())
            {
                UpdateOpponentFrame();
            }

            UpdateTimeTurnFrame();
        }

        // Input and reward animation run every frame, outside the throttle, so key presses and
        // count-up timing are not tied to the 0.1-second tick.
        CheckEscapeButtonHit();
        AnimateRewardMenu();
    }

    private void CheckEscapeButtonHit()
    {
        // Ignored while another popup is open or the combat tutorial is on. Before results exist
        // the key asks to leave the game; afterwards it acts like the exit button, but only while
        // the reward window is visible.
        if (!popupService.IsDisplayingPopup() && Input.GetKeyDown(KeyCode.Escape) && !IsCombatTutorialEnabled)
        {
            Debug.Log("Back/Escape button called! Notifying Player");
            if (closeResultWindowHandler == null)
            {
                popupService.DisplayConfirmation("Are you sure you want to exit Dueling Blades?", new ExitGameOption(), null);
            }
            else
            {
                if (rewardFrame.RewardMenuRoot.active)
                {
                    closeResultWindowHandler.OnExitButton();
                }
            }
        }
    }

    private void AnimateRewardMenu()
    {
        if (!pauseUpdate && countUpHandlersQueue.Count > 0)
        {
            currentCountUpDelay += Time.deltaTime;
            // Steps are batched so slow frames catch up: with updateAnimationTime 0.05 and 0.12
            // seconds accumulated, CeilToInt(2.4) gives 3 steps, adding 9 at once.
            if (currentCountUpDelay > rewardFrame.updateAnimationTime)
            {
                int updateOperationCount = Mathf.CeilToInt(currentCountUpDelay / rewardFrame.updateAnimationTime);
                currentCountUpDelay = 0;
                // When the current label passes its target, ticking pauses and the coroutine
                // decides whether to move on.
                if (countUpHandlersQueue[currentCountUpIndex].Update(updateOperationCount))
                {
                    pauseUpdate = true;
                    StartCoroutine(SetupNextRewardAnimation());
                }
            }
        }
    }

    private IEnumerator SetupNextRewardAnimation()
    {
        yield return new WaitForSeconds(rewardFrame.delayBetweenGroups);
        // The index advances after the wait; past the last handler pauseUpdate stays true, so
        // AnimateRewardMenu never indexes beyond the queue.
        if (++currentCountUpIndex < countUpHandlersQueue.Count)
        {
            pauseUpdate = false;
        }
    }

    /// <summary>
    /// Stops the animation and removes the AudioSource components added in DisplayResultsInfo,
    /// leaving an empty queue so AnimateRewardMenu does nothing.
    /// </summary>
    private void ResetCountUpHandlers()
    {
        pauseUpdate = false;
        currentCountUpDelay = 0;
        currentCountUpIndex = 0;
        foreach (CountUpHandler countUpHandler in countUpHandlersQueue)
        {
            Destroy(countUpHandler.AudioSource);
        }
        countUpHandlersQueue.Clear();
    }

    private void UpdateTimeTurnFrame()
    {
        timeTurnsPanel.lblTUrns.text = GetTurnsToEnd();
        timeTurnsPanel.lblTime.text = GetRoundTimerValue();
        // Before the first turn timeForActionChoose is 0, so GetTimeToRoundEnd clamps to 0 and
        // GetTimeForActionChoose returns 1, giving an empty bar instead of a division by zero.
        timeTurnsPanel.fillTime.fillAmount = GetTimeToRoundEnd() / (float)GetTimeForActionChoose();
    }

    private void UpdateOpponentFrame()
    {
        opponentFrame.lblName.text = GetEnemyName();
        opponentFrame.fillHealth.fillAmount = GetEnemyHpPercent() / 100f;
        opponentFrame.fillEP.fillAmount = GetEnemyEpPercent() / 100f;
        opponentFrame.lblEPDisplay.text = enemy.BattleInfo.PlayerStatus.CurrentEp.ToString();
        opponentFrame.lblEPMaxDisplay.text = enemy.BattleInfo.PlayerStatus.MaxEp.ToString();
        opponentFrame.lblHPDisplay.text = enemy.BattleInfo.PlayerStatus.CurrentHp.ToString();
        opponentFrame.lblHPMaxDisplay.text = enemy.BattleInfo.PlayerStatus.MaxHp.ToString();
    }

    private void UpdatePlayerFrame()
    {
        playerFrame.lblName.text = GetPlayerName();
        playerFrame.lblLevel.text = (player == null ? TestValues.Level : player.PlayerCommonData.Level).ToString();
        playerFrame.lblBattlePoints.text = GetBp().ToString();
        // Health and EP bars divide raw values as floats, while the Exp bar uses an integer
        // percent; with player null the test maximums of 100 and 10 are the divisors.
        playerFrame.fillHealth.fillAmount = GetCurrentHp() / (float)GetMaxHp();
        playerFrame.fillEP.fillAmount = GetCurrentEp() / (float)GetMaxEp();
        playerFrame.fillExp.fillAmount = GetExpPercent() / 100f;
        playerFrame.lblEPDisplay.text = GetCurrentEp().ToString();
        playerFrame.lblEPMaxDisplay.text = GetMaxEp().ToString();
        playerFrame.lblHPDisplay.text = GetCurrentHp().ToString();
        playerFrame.lblHPMaxDisplay.text = GetMaxHp().ToString();
    }

    /// <summary>
    /// A new turn resets the countdown base and re-enables the timer label that GetRoundTimerValue
    /// hid when it reached 0.
    /// </summary>
    public override void TURN_STARTED(byte actionChooseTime)
    {
        gameStarted = true;
        timeForActionChoose = actionChooseTime;
        turnStartTime = Time.time;
        displayTimer = true;
        UpdateTimeTurnFrame();
    }

    public override void SET_TURNS_LEFT(byte turnsLeft)
    {
        this.turnsLeft = turnsLeft;
        UpdateTimeTurnFrame();
    }

    public override void ACTION_CHOOSE_END()
    {
        displayTimer = false;
        UpdateTimeTurnFrame();
    }

    /// <summary>
    /// Once enemy is set, the opponent frame starts refreshing on the next tick.
    /// </summary>
    public override void SET_ENEMY(GameNpc enemy)
    {
        this.enemy = enemy;
        enemyClass = enemy.Template.PlayerClass;
        Debug.Log("Set enemy NPC in BattleRoomHud.");
    }

    public override void SET_ENEMY(GamePlayer enemy)
    {
        this.enemy = enemy;
        enemyClass = enemy.PlayerCommonData.PlayerClassTemplate.PlayerClass;
        Debug.Log("Set enemy player in BattleRoomHud.");
    }

    public override void DisplayResultsInfo(sbyte winnerId, bool timedOut, RewardsPacketData rewardInfo)
    {
        // Player must be set here: this reads player.BattleInfo directly, with no TestValues
        // fallback.
        CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult = BattleResultStatusUtil.GetBattleResult(winnerId, player.BattleInfo.BattlefieldCharIndex);
        rewardFrame.RewardMenuRoot.SetActiveRecursively(true);
        UILabel buttonLabel = rewardFrame.btnExit.GetComponentInChildren<UILabel>();
        bool isOfficialVictory = IsOfficialVictory(battleResult, rewardInfo);
        // Official victories relabel the button to Loot and lead to the reward spin on close; all
        // other results lead to the exit.
        buttonLabel.text = isOfficialVictory ? "Loot" : "Exit";
        buttonLabel.MarkAsChanged();
        // Exactly one of the three result sprites is left active.
        rewardFrame.spriteDefeat.gameObject.SetActiveRecursively(battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.DEFEAT);
        rewardFrame.spriteTie.gameObject.SetActiveRecursively(battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.TIE);
        rewardFrame.spriteVictory.gameObject.SetActiveRecursively(battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY);
        // Queued in display order Exp, Bp, Gold; each label shows "-" until its turn comes.
        countUpHandlersQueue.Add(new CountUpHandler(rewardFrame.lblExp, rewardInfo.Exp));
        countUpHandlersQueue.Add(new CountUpHandler(rewardFrame.lblBp, rewardInfo.Bp));
        countUpHandlersQueue.Add(new CountUpHandler(rewardFrame.lblGold, rewardInfo.Gold));
        // Each handler gets its own AudioSource on this GameObject playing the coin clip;
        // ResetCountUpHandlers destroys them.
        foreach (CountUpHandler countUpHandler in countUpHandlersQueue)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = rewardFrame.coinSound;
            countUpHandler.AudioSource = audioSource;
        }
       // The handler captures isOfficialVictory now, and the same instance serves both the exit
       // button and the escape key.
       closeResultWindowHandler = new OnCloseResultWindowHandler(this, isOfficialVictory);
       UIEventListener.Get(rewardFrame.btnExit.gameObject).onClick += closeResultWindowHandler.OnExitButton;
    }

    bool IsOfficialVictory(CalvoTra.DuelingBlades.BattleRoom.BattleResultStates battleResult, RewardsPacketData rewardInfo)
    {
        // An official victory is any victory in an NPC challenge, or in a player-versus-player
        // battle flagged as official.
        bool isOfficialVictory = battleField.BattleType == BattleType.PLAYER_VS_NPC_CHALLENGE ||
                               (battleField.BattleType == BattleType.NORMAL && battleField.officialBattle);
        // A tie or defeat is never official, whatever the battle type.
        isOfficialVictory = isOfficialVictory && battleResult == CalvoTra.DuelingBlades.BattleRoom.BattleResultStates.VICTORY;
        return isOfficialVictory;
    }

    /// <summary>
    /// Integer percent with negatives clamped to 0; for example, 35 of 120 gives 3500 / 120 = 29.
    /// The maximum must be non-zero, and the enemy and EP variants below work the same way.
    /// </summary>
    private int GetHpPercent()
    {
        int hpPercent = GetCurrentHp() * 100 / GetMaxHp();
        if (hpPercent < 0)
            hpPercent = 0;
        return hpPercent;
    }

    private int GetEnemyHpPercent()
    {
        int hpPercent = GetCurrentEnemyHp() * 100 / GetMaxEnemyHp();
        if (hpPercent < 0)
            hpPercent = 0;
        return hpPercent;
    }

    private int GetCurrentHp()
    {
        // Only this and GetCurrentEnemyHp also fall back when BattleInfo is null; the other
        // getters check only for a null player or enemy.
        return player == null || player.BattleInfo == null ? TestValues.CurrentHp : player.BattleInfo.PlayerStatus.CurrentHp;
    }

    private int GetCurrentEnemyHp()
    {
        return enemy == null || enemy.BattleInfo == null ? TestValues.CurrentEnemyHp : enemy.BattleInfo.PlayerStatus.CurrentHp;
    }

    private int GetMaxHp()
    {
        return player == null ? TestValues.MaxHp : player.BattleInfo.PlayerStatus.MaxHp;
    }

    private int GetMaxEnemyHp()
    {
        return enemy == null ? TestValues.MaxEnemyHp : enemy.BattleInfo.PlayerStatus.MaxHp;
    }

    private int GetEpPercent()
    {
        int epPercent = GetCurrentEp() * 100 / GetMaxEp();
        if (epPercent < 0)
            epPercent = 0;
        return epPercent;
    }

    private int GetEnemyEpPercent()
    {
        int epPercent = GetCurrentEnemyEp() * 100 / GetMaxEnemyEp();
        if (epPercent < 0)
            epPercent = 0;
        return epPercent;
    }

    private int GetCurrentEp()
    {
        return player == null ? TestValues.CurrentEp : player.BattleInfo.PlayerStatus.CurrentEp;
    }

    private int GetCurrentEnemyEp()
    {
        return enemy == null ? TestValues.CurrentEnemyEp : enemy.BattleInfo.PlayerStatus.CurrentEp;
    }

    private int GetMaxEp()
    {
        return player == null ? TestValues.MaxEp : player.BattleInfo.PlayerStatus.MaxEp;
    }

    private int GetMaxEnemyEp()
    {
        return enemy == null ? TestValues.MaxEnemyEp : enemy.BattleInfo.PlayerStatus.MaxEp;
    }

    private int GetExpPercent()
    {
        // The test fallback computes the percent itself; for example, Exp 4 with ExpForNextLevel
        // 10 gives 40.
        return player == null ? TestValues.Exp * 100 / TestValues.ExpForNextLevel : player.PlayerCommonData.Exp.Percent;
    }

    private int GetExp()
    {
        return player == null ? TestValues.Exp : player.PlayerCommonData.Exp.ExpGainedOnThisLevel;
    }

    private int GetExpForNextLevel()
    {
        return player == null ? TestValues.ExpForNextLevel : player.PlayerCommonData.Exp.ExpForNextLevel;
    }

    private int GetBp()
    {
        return player == null ? TestValues.Bp : player.PlayerCommonData.Bp;
    }

    private string GetPlayerName()
    {
        return player == null ? TestValues.PlayerName : player.PlayerCommonData.Name;
    }

    private string GetEnemyName()
    {
        return enemy == null ? TestValues.EnemyName : enemy.Name;
    }

    /// <summary>
    /// In test mode the TestBuffs array is copied into a list once, and that same list is returned
    /// afterwards.
    /// </summary>
    private List<Texture2D> GetBuffs()
    {
        if (player == null)
        {
            if (TestValues.BuffIcons == null)
            {
                TestValues.BuffIcons = new List<Texture2D>(TestValues.TestBuffs);
            }
            return TestValues.BuffIcons;
        }
        return player.BattleInfo.AffectingSkills.AffectingSkillsIcons;
    }

    private string GetPlayerClassIcon()
    {
        Debug.Log("NO ICON SET FOR PLAYERS CLASS ICON");
        return "ICON_NOT_FOUND";
    }

    private string GetEnemyClassIcon()
    {
        Debug.Log("NO ICON SET FOR ENEMY CLASS ICON");
        return "ICON_NOT_FOUND";
    }

    /// <summary>
    /// Shows the whole seconds left while displayTimer is on; on reaching 0 it clears the flag, so
    /// the label stays empty until the next TURN_STARTED.
    /// </summary>
    private string GetRoundTimerValue()
    {
        if (player == null)
        {
            return TestValues.Timer.ToString();
        }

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

        // Before the first turn the counter is blank rather than showing 0.
        if (!gameStarted)
            return string.Empty;

        return GetTurnsLeft().ToString();
    }

    private int GetTimeToRoundEnd()
    {
        if (player == null)
        {
            return TestValues.Timer;
        }

        // Elapsed time is truncated before subtracting: with 15 seconds to choose and 4.7 elapsed,
        // 15 - 4 = 11; values below 0 are clamped to 0.
        int timeToRoundEnd = timeForActionChoose - (int)(Time.time - turnStartTime);
        if (timeToRoundEnd < 0)
        {
            timeToRoundEnd = 0;
        }

        return timeToRoundEnd;
    }

    private int GetTimeForActionChoose()
    {
        // A fixed divisor for test mode, so the time bar shows TestValues.Timer out of 15.
        if (player == null)
            return 15;

        if (!gameStarted)
            return 1;

        return timeForActionChoose;
    }

    private byte GetTurnsLeft()
    {
        if (player == null)
            return 50;
        return turnsLeft;
    }

    private bool playerFullyLoaded()
    {
        return player != null && player.BattleInfo != null;
    }

    private bool playerCreatureFullyLoaded()
    {
        return player != null && player.CreatureGameObject != null && player.CreatureGameObject.transform != null;
    }

    private bool enemyFullyLoaded()
    {
        return enemy != null;
    }

    /// <summary>
    /// Closes the reward window and moves on to the spin or the exit, depending on the result
    /// captured when it was created.
    /// </summary>
    private class OnCloseResultWindowHandler
    {
        private readonly BattleRoomHudNGUI battleRoomHudNgui;
        private readonly bool isOfficialVictory;

        public OnCloseResultWindowHandler(BattleRoomHudNGUI battleRoomHudNgui, bool isOfficialVictory)
        {
            this.battleRoomHudNgui = battleRoomHudNgui;
            this.isOfficialVictory = isOfficialVictory;
        }

        /// <summary>
        /// The GameObject parameter fits NGUI's click delegate, and its default lets the escape key
        /// call this with no argument. Count-ups are reset before the window is hidden and the
        /// base-class event is raised.
        /// </summary>
        internal void OnExitButton(GameObject go = null)
        {
            battleRoomHudNgui.ResetCountUpHandlers();
            battleRoomHudNgui.rewardFrame.RewardMenuRoot.SetActiveRecursively(false);
            if (isOfficialVictory)
            {
                battleRoomHudNgui.RewardSpin();
            }
            else
            {
                battleRoomHudNgui.ExitBattle();
            }
        }
    }

    /// <summary>
    /// Counts a label up from 0 to a target in steps of INCREMENT_AMOUNT, restarting its coin sound
    /// on each visible step.
    /// </summary>
    private class CountUpHandler
    {
        public const string DefaultWaitingValue = "-";
        private const int INCREMENT_AMOUNT = 3;
        private readonly UILabel displayLabel;
        private readonly int valueToCountTo;
        internal AudioSource AudioSource;
        private int currentValue = 0;

        public CountUpHandler(UILabel displayLabel, int valueToCountTo)
        {
            this.displayLabel = displayLabel;
            this.displayLabel.text = DefaultWaitingValue;
            this.valueToCountTo = valueToCountTo;
        }

        /// <summary>
        /// Returns true once the running total passes the target, then shows the exact target with
        /// no sound. For example, a target of 10 with one step per call shows 3, 6, 9 and then 10
        /// on the fourth call. A total equal to the target is still shown with sound and returns
        /// false; a target of 0 finishes on the first call.
        /// </summary>
        public bool Update(int updateOperationCount)
        {
            bool update = false;
            currentValue += INCREMENT_AMOUNT*updateOperationCount;
            if (currentValue > valueToCountTo)
            {
                update = true;
                displayLabel.text = valueToCountTo.ToString();
            }
            else
            {
                // Calling Stop before Play restarts the clip from the beginning on every step.
                AudioSource.Stop();
                AudioSource.Play();
                displayLabel.text = currentValue.ToString();
            }
            return update;
        }
    }
}
