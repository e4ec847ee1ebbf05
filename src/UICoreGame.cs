/*
 * Runs the in-game heads-up display: OnSetup subscribes to the core game's events, and those
 * handlers rebuild a row of section slots and spawn pooled pop-ups (score, boss, bonus stage,
 * praise message, level start, level cleared) into one shared spawn container. Update polls the
 * core game every frame to set the ball counters, the player level or challenge title, the
 * out-of-balls countdown, the section timer with its shrinking mask, boss health and the fire-mode
 * buttons. The shoot hint is hidden on each throw and brought back by a delayed coroutine, which
 * OnScore cancels. Show empties the spawn container and rebuilds the slots, and QuitGame asks for
 * confirmation before quitting.
 */
using System.Collections;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;

public class UICoreGame : UIMenu
{
    [SerializeField] private UIIncrementableCounter maxBallCount;
    [SerializeField] private UIIncrementableCounter ballCount;
    [SerializeField] private UIIncrementableCounter extraBallCount;
    [SerializeField] private GameObject unlimitedBalls;
    [SerializeField] private UIIncrementableCounter score;
    [SerializeField] private Animator ballCountAnimator;
    [SerializeField] private UIIncrementableCounter playerLevel;
    [SerializeField] private UIIncrementableCounter playerLevelNext;
    [SerializeField] private TextWrapper challengeTitle;
    [SerializeField] private GameObject challengeComplete;
    [SerializeField] private UIBossHp bossHP;
    [SerializeField] private RectTransform spawnContainer;
    [SerializeField] private RectTransform sectionCont;
    /// <summary>
    /// CreateSections picks one of these three slot prefabs for each section index.
    /// </summary>
    [SerializeField] private UISectionSlot sectionSlotPrefab;
    [SerializeField] private UISectionSlot bossSectionSlotPrefab;
    [SerializeField] private UISectionSlot bonusSectionSlotPrefab;
    [SerializeField] private UILevelCleared levelClearedPrefab;
    [SerializeField] private UILevelCleared levelClearedCurrencyPrefab;
    [SerializeField] private GameObject outOfBallsLbl;
    [SerializeField] private Transform bossPrefab;
    [SerializeField] private Transform bonusStagePrefab;
    /// <summary>
    /// Localization keys picked by remaining ball count in SpawnNiceMessage; counts past the end
    /// use the last entry.
    /// </summary>
    [SerializeField] private string[] niceMessages;
    [SerializeField] private Transform nicePrefab;
    [SerializeField] private Transform levelStartPrefab;
    [SerializeField] private Transform scorePrefab;
    /// <summary>
    /// Multiplies the score pop-up's local x in OnScore. With x = 100 and a value of 0.5 it lands
    /// at x = 50, and y is forced to 0.
    /// </summary>
    [SerializeField] private float poppingScoreDelta;
    [SerializeField] private TextWrapper sectionTimer;
    [SerializeField] private TextWrapper levelTitle;
    [SerializeField] private string defaultLevelTitleLoc;

    [SerializeField] private GameObject backNotif;
    [SerializeField] private UIConfirmPopup confirmBack;

    [SerializeField] private GameObject shootTuto;
    [SerializeField] private float shootTutoReappearDelay;
    [SerializeField] private GameObject machineGunTuto;

    [Header("End game mask")] [SerializeField]
    private TextWrapper endGameTimer;

    [SerializeField] private RectTransform endGameMask;
    /// <summary>
    /// Side length of the square mask when its ratio is 1.
    /// </summary>
    [SerializeField] private float endGameMaskFullSize;
    [SerializeField] private Image maskImage;
    [SerializeField] private Color maskEndColor;
    [SerializeField] private Color maskStartColor;

    [Header("Fire mode")] [SerializeField] private FireModeButton fireModeButtonA;
    [SerializeField] private FireModeButton fireModeButtonNoExtra;

    // private, runtime
    private List<UISectionSlot> sectionSlots;
    private bool init;
    /// <summary>
    /// Holds the latest hint-reappearance coroutine so that OnScore can stop it.
    /// </summary>
    private Coroutine reactivateTutoRoutine;

    /// <summary>
    /// Starts with the hints and both fire-mode buttons hidden; Update later decides which button
    /// to show.
    /// </summary>
    void Awake()
    {
        shootTuto.SetActive(false);
        machineGunTuto.gameObject.SetActive(false);
        fireModeButtonA.gameObject.SetActive(false);
        fireModeButtonNoExtra.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counters start at zero, and every game event the display reacts to is wired here.
    /// </summary>
    public override void OnSetup()
    {
        maxBallCount.Init(0);
        ballCount.Init(0);
        score.Init(0);
        appController.coreGame.onGameStarted.AddListener(OnGameStart);
        appController.coreGame.onSectionEnded.AddListener(OnSectionEnded);
        appController.coreGame.onSectionStarted.AddListener(OnSectionStarted);
        appController.coreGame.onScore.AddListener(OnScore);
        appController.coreGame.onThrowBall.AddListener(OnThrowBall);
        appController.onLevelCleared.AddListener(OnLevelCleared);
        // Changes to either list refresh the same back-button badge.
        appController.onNewSkinsListChanged.AddListener(UpdateBackNotif);
        appController.onChallmengesSeenListChanged.AddListener(UpdateBackNotif);

        fireModeButtonA.Setup(appController);
        fireModeButtonNoExtra.Setup(appController);

        machineGunTuto.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds slots for the new game and titles it from the challenge list, or from
    /// defaultLevelTitleLoc when there is none.
    /// </summary>
    private void OnGameStart()
    {
        CreateSections();
        RefreshSlots();
        UpdateBackNotif();

        if (appController.coreGame.CurrentChallengeList != null)
        {
            levelTitle.text = LocalizationManager.Instance.Localize(appController.coreGame.CurrentChallengeList.title);
        }
        else
        {
            levelTitle.text = LocalizationManager.Instance.Localize(defaultLevelTitleLoc);
        }
    }

    /// <summary>
    /// Destroys the old slot objects and builds one slot per level section. The list is replaced,
    /// so RefreshSlots only touches the new slots.
    /// </summary>
    private void CreateSections()
    {
        foreach (Transform t in sectionCont)
        {
            Destroy(t.gameObject);
        }

        sectionSlots = new List<UISectionSlot>();
        for (int i = 0; i < appController.coreGame.GetLevelSectionCount(); i++)
        {
            bool boss = (i == appController.coreGame.BossSectionIdx);
            // The bonus test comes first, so an index that matches both gets the bonus prefab.
            // With 5 sections, boss index 4 and bonus index 2, the row is normal, normal, bonus,
            // normal, boss.
            UISectionSlot slot = PoolsManager.InstantiatePrefab(i == appController.coreGame.BonusSectionIdx
                    ? bonusSectionSlotPrefab
                    : (boss
                        ? bossSectionSlotPrefab
                        : sectionSlotPrefab),
                sectionCont);
            slot.gameObject.SetActive(true);
            sectionSlots.Add(slot);
        }
    }

    private void RefreshSlots()
    {
        // Nothing to refresh before CreateSections has run.
        if (sectionSlots == null)
            return;

        for (int i = 0; i < sectionSlots.Count; i++)
        {
            // Each slot gets its own index and the current one, so it can draw itself relative to
            // the player's progress.
            sectionSlots[i].Refresh(i, appController.coreGame.CurrentSectionIdx);
        }
    }

    /// <summary>
    /// Plays the section-start animation, spawns boss or bonus pop-ups, and rebuilds the slot row
    /// when section 0 begins a new level.
    /// </summary>
    private void OnSectionStarted()
    {
        ballCountAnimator.SetTrigger("StartSession");

        if (appController.coreGame.IsBossSection)
        {
            SpawnBoss();
        }
        else
        {
            bossHP.gameObject.SetActive(false);
        }

        if (appController.coreGame.IsBonusSection)
        {
            SpawnBonusStage();
        }

        // Section 0 marks a new level: show the level-start pop-up and rebuild slots from the
        // current section count and boss/bonus indices.
        if (appController.coreGame.CurrentSectionIdx == 0)
        {
            SpawnNewLevel();
            CreateSections();
            RefreshSlots();
        }
        else
        {
            RefreshSlots();
        }

        // The shoot hint appears only with the mini-tutorial feature on, at player level 0 and in
        // the first section.
        shootTuto.SetActive(
            FeaturesController.Instance.IsFeatureActive(FeaturesController.START_MINI_TUTO)
            && appController.GetPlayerLevel() == 0
            && appController.coreGame.CurrentSectionIdx == 0);
    }

    /// <summary>
    /// Marks progress on the slots and praises the player for the balls left.
    /// </summary>
    private void OnSectionEnded()
    {
        RefreshSlots();
        SpawnNiceMessage();
    }

    private void OnThrowBall()
    {
        // Hide the hint on a throw and bring it back after shootTutoReappearDelay unless OnScore
        // stops the coroutine first.
        if (shootTuto.gameObject.activeSelf)
        {
            // Each throw while the hint is visible starts a new coroutine and overwrites the
            // stored reference.
            shootTuto.SetActive(false);
            reactivateTutoRoutine = StartCoroutine(DelayReactivateTuto());
        }
    }

    IEnumerator DelayReactivateTuto()
    {
        yield return new WaitForSeconds(shootTutoReappearDelay);
        shootTuto.SetActive(true);
    }

    /// <summary>
    /// Ratio 1 gives full size and maskStartColor, and ratio 0 gives zero size and maskEndColor.
    /// With a full size of 800, ratio 0.5 gives 400×400 and a colour halfway between.
    /// </summary>
    private void UpdateEndGameMask(float ratio)
    {
        float size = ratio * endGameMaskFullSize;
        endGameMask.sizeDelta = new Vector2(size, size);
        maskImage.color = Color.Lerp(maskEndColor, maskStartColor, ratio);
    }

    /// <summary>
    /// Reads the core game's state each frame instead of reacting to events, so the counters follow
    /// every change.
    /// </summary>
    public void Update()
    {
        extraBallCount.gameObject.SetActive((appController.coreGame.ExtraBallCount > 0));
        extraBallCount.SetTargetValue(appController.coreGame.ExtraBallCount);

        maxBallCount.SetTargetValue(appController.coreGame.MaxBallCount);
        ballCount.SetTargetValue(appController.coreGame.RemainingBallCount);

        if (appController.coreGame.CurrentChallenge != null)
        {
            playerLevel.gameObject.SetActive(false);
            playerLevelNext.gameObject.SetActive(false);
            challengeTitle.gameObject.SetActive(true);
            challengeComplete.gameObject.SetActive(true);
            challengeTitle.text = appController.coreGame.CurrentChallenge.displayName;
        }
        else
        {
            playerLevel.gameObject.SetActive(true);
            playerLevelNext.gameObject.SetActive(true);
            // Levels are shown one-based: stored level 0 shows 1, with 2 as the next level.
            playerLevel.SetTargetValue(appController.GetPlayerLevel() + 1);
            playerLevelNext.SetTargetValue(appController.GetPlayerLevel() + 2);
            challengeTitle.gameObject.SetActive(false);
            challengeComplete.gameObject.SetActive(false);
        }


        score.SetTargetValue(appController.coreGame.Score);

        // Running out only counts in sections with a positive ball budget; a negative budget shows
        // the unlimited icon instead.
        bool outOfBalls = appController.coreGame.RemainingBallCount <= 0 &&
                          appController.coreGame.CurrentSection.ballCount > 0;
        bool started = appController.coreGame.CurrentState == CoreController.GameState.STARTED;
        bool timerLimit = appController.coreGame.CurrentSection.durationMax > 0;
        bool winOnTimeout = appController.coreGame.CurrentSection.winOnTimeout;

        endGameTimer.gameObject.SetActive(outOfBalls && started);
        // The mask shows when balls are gone, or when a timed section is lost on timeout, and only
        // while the game has started.
        endGameMask.gameObject.SetActive(((outOfBalls) || (timerLimit && !winOnTimeout)) && started);
        ballCount.gameObject.SetActive(appController.coreGame.CurrentSection.ballCount > 0 && !outOfBalls);
        outOfBallsLbl.gameObject.SetActive(outOfBalls);
        unlimitedBalls.SetActive((appController.coreGame.CurrentSection.ballCount < 0));

        // Counts down lastBallDelay from the last throw. With a delay of 3 and 1.2 s elapsed, it
        // shows 1.8s and the mask ratio is 0.6.
        if (outOfBalls && started)
        {
            var t = Time.time - appController.coreGame.lastBallThrowTime;
            var timer = appController.coreGame.coreDef.lastBallDelay - t;
            endGameTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, timer));

            var ratio = Mathf.Clamp01(timer / appController.coreGame.coreDef.lastBallDelay);
            UpdateEndGameMask(ratio);
        }

        ballCountAnimator.SetInteger("count", Mathf.Max(0, appController.coreGame.RemainingBallCount));
        ballCountAnimator.SetBool("right", appController.coreGame.IsRightCanon());

        sectionTimer.gameObject.SetActive(timerLimit && started);
        // This branch runs after the out-of-balls one, so when both apply its mask update is the
        // one that holds for the frame.
        if (timerLimit)
        {
            // Until a first ball is thrown, firstBallTime is not positive and the full duration is
            // shown. With durationMax 30 and 12 s since the first ball, it shows 18.0s with ratio
            // 0.6.
            float timeLeft = appController.coreGame.CurrentSection.durationMax;
            if (appController.coreGame.firstBallTime > 0)
            {
                timeLeft = Mathf.Clamp((appController.coreGame.CurrentSection.durationMax -
                                        (Time.time - appController.coreGame.firstBallTime)), 0,
                    appController.coreGame.CurrentSection.durationMax);
            }

            sectionTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, timeLeft));

            float ratio = timeLeft / appController.coreGame.CurrentSection.durationMax;
            UpdateEndGameMask(ratio);
        }

        // The health bar follows the current section's boss and is hidden when there is none.
        bool showBoss = appController.coreGame.CurrentSection.Boss != null;

        bossHP.gameObject.SetActive(showBoss);
        if (showBoss)
        {
            bossHP.SetHp(appController.coreGame.CurrentSection.Boss.CurrentLife,
                appController.coreGame.CurrentSection.Boss.MaxLife);
        }

        // With the feature on, exactly one of the two buttons is shown, chosen by whether extra
        // balls are enabled.
        if (FeaturesController.Instance.IsFeatureActive(FeaturesController.FEAT_FIRE_MODE_BUTTON))
        {
            if (FeaturesController.Instance.IsFeatureActive(FeaturesController.FEAT_EXTRA_BALLS))
            {
                fireModeButtonA.gameObject.SetActive(true);
                fireModeButtonA.Refresh(appController);
                fireModeButtonNoExtra.gameObject.SetActive(false);
            }
            else
            {
                fireModeButtonA.gameObject.SetActive(false);
                fireModeButtonNoExtra.gameObject.SetActive(true);
                fireModeButtonNoExtra.Refresh(appController);
            }

            // The machine-gun hint appears once the count reaches the configured threshold, until
            // OnScore marks it seen.
            if (!appController.WasMachineGunTutoSeen())
            {
                if (appController.coreGame.MachineGunBallCount >= appController.coreGame.coreDef.machineGunBallCount)
                {
                    machineGunTuto.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            fireModeButtonA.gameObject.SetActive(false);
            fireModeButtonNoExtra.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A score cancels the pending hint reappearance, retires the machine-gun hint, and pops a
    /// score label.
    /// </summary>
    private void OnScore(int score, Transform transform, bool bonus)
    {
        if (reactivateTutoRoutine != null)
        {
            StopCoroutine(reactivateTutoRoutine);
        }

        if (machineGunTuto.activeSelf)
        {
            appController.SetMachineGunTutoSeen();
            machineGunTuto.gameObject.SetActive(false);
        }

        shootTuto.SetActive(false);
        // The pop-up is activated only after its counter, position and animator have been set.
        var popScore = PoolsManager
            .InstantiatePrefab(scorePrefab, spawnContainer, default(Vector3), default(Quaternion), false);

        var counter = popScore.GetComponentInChildren<UIIncrementableCounter>();
        if (counter != null)
        {
            counter.Init(score);
        }

        RectTransform rectTransform = popScore.GetComponent<RectTransform>();
        if (transform != null)
        {
            // Places the label over the scoring object when one is given; the next line then
            // scales x and flattens y.
            UIUtils.AlignToWorldObject(transform, rectTransform);
        }

        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x * poppingScoreDelta, 0, 0);
        popScore.gameObject.SetActive(true);

        Animator anim = popScore.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetBool("Bonus", bonus);
        }
    }

    /// <summary>
    /// Each showing starts with an empty spawn container and freshly built slots.
    /// </summary>
    public override void Show()
    {
        base.Show();

        Clear();
        CreateSections();
        RefreshSlots();
    }

    /// <summary>
    /// Hands pooled children back to the pool first, then destroys whatever is still parented
    /// there. Does nothing when no container is assigned.
    /// </summary>
    private void Clear()
    {
        if (!spawnContainer)
        {
            return;
        }

        PoolsManager.ReleaseAllPooledChildren(spawnContainer);

        foreach (Transform t in spawnContainer)
        {
            Destroy(t.gameObject);
        }
    }

    void OnLevelCleared()
    {
        SpawnLevelCleared();
    }

    /// <summary>
    /// Uses the currency variant of the banner when the currencies feature is active.
    /// </summary>
    void SpawnLevelCleared()
    {
        UILevelCleared levelCleared = PoolsManager.InstantiatePrefab(
            FeaturesController.Instance.IsFeatureActive(FeaturesController.FEAT_CURRENCIES)
                ? levelClearedCurrencyPrefab
                : levelClearedPrefab, spawnContainer, default(Vector3), default(Quaternion), false);

        levelCleared.gameObject.SetActive(true);
        levelCleared.Setup();
    }

    void SpawnBoss()
    {
        PoolsManager.InstantiatePrefab(bossPrefab, spawnContainer, default(Vector3), default(Quaternion), false)
            .gameObject.SetActive(true);
    }

    void SpawnBonusStage()
    {
        PoolsManager.InstantiatePrefab(bonusStagePrefab, spawnContainer, default(Vector3), default(Quaternion), false)
            .gameObject.SetActive(true);
    }

    /// <summary>
    /// Skipped when no balls remain. With 4 messages, 7 balls left picks index 3 and 2 left picks
    /// index 2.
    /// </summary>
    void SpawnNiceMessage()
    {
        if (appController.coreGame.RemainingBallCount <= 0)
        {
            return;
        }

        var popNice = PoolsManager.InstantiatePrefab(
            nicePrefab, spawnContainer, default(Vector3), default(Quaternion), false);

        var text = popNice.GetComponentInChildren<TextWrapper>();
        if (text != null)
        {
            int msgNb = appController.coreGame.RemainingBallCount;
            if (msgNb >= niceMessages.Length)
            {
                msgNb = niceMessages.Length - 1;
            }

            text.text = LocalizationManager.Instance.Localize(niceMessages[msgNb]);
        }
        
        UIIncrementableCounter score = popNice.GetComponentInChildren<UIIncrementableCounter>();
        if (score)
        {
            // The bonus figure is hidden unless the last bonus score is positive.
            if (appController.coreGame.LastBonusScore > 0)
                score.Init(appController.coreGame.LastBonusScore);
            else
            {
                score.gameObject.SetActive(false);
            }
        }

        popNice.gameObject.SetActive(true);
    }

    void SpawnNewLevel()
    {
        var levelStartMessage = PoolsManager.InstantiatePrefab(
            levelStartPrefab, spawnContainer, default(Vector3), default(Quaternion), false);

        var count = levelStartMessage.GetComponentInChildren<UIIncrementableCounter>();
        if (count != null)
        {
            // Shows the one-based level number, matching the top counter.
            count.SetTargetValue(appController.GetPlayerLevel() + 1);
        }

        levelStartMessage.gameObject.SetActive(true);
    }

    private void OnEnd()
    {
        Hide();
    }

    /// <summary>
    /// The badge shows while the app reports anything new; it is refreshed on game start and on
    /// either list change.
    /// </summary>
    void UpdateBackNotif()
    {
        backNotif.SetActive(appController.HasAnythingNew());
    }

    /// <summary>
    /// On confirmation an interstitial is shown and the app quits in its callback; cancelling does
    /// nothing.
    /// </summary>
    public void QuitGame()
    {
        confirmBack.Show(delegate
        {
            DalmevanSauce.ShowInterstitial(delegate
            {
                appController.Quit();
            });
        }, delegate { });
    }
}
