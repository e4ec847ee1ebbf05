/*
 * Links the running game to saved player progress. Awake subscribes to the core game's events, and
 * their handlers turn level clears, game overs, challenge completions and currency wins into
 * changes on the saved data, followed by UnityEvents that let listeners refresh. Skins come from
 * metaDef, are filtered by feature flags, and unlock through a recorded purchase, a zero cost or a
 * finished achievement; the unlocked ambiance skins feed the random ambiance pool. Currency won in
 * a run waits in PendingCurrency until ApplyPendingCurrency banks it, and it can be doubled once
 * per run. Purchase callbacks arrive here because the instance registers itself as the purchase
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Achievements;
using OHM.UnityToolkit.Inventory;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.Social;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class AppController : MonoBehaviour, IPurchaseDelegate
{
    /// <summary>
    /// These concrete subclasses of the generic UnityEvent let listeners receive the unlocked skin
    /// or the failure reason as an argument.
    /// </summary>
    public class CanonSkinUnlockedEvent : UnityEvent<CanonSkinDef> { }
    public class AmbianceSkinUnlockedEvent : UnityEvent<AmbianceSkinDef> { }
    public class PurchaseFailedEvent : UnityEvent<PurchaseFailureReason> { }
        
    public CoreController           coreGame;
    public SavedDataController      savedDataController;
    public SocialController         socialController;
    public CTAchievementsController achievementsController;

    public MetaDef   metaDef;
    public ARDirector arDirector;


    [HideInInspector]
    public UnityEvent onGameExited;

    [HideInInspector]
    public UnityEvent    onGameResult;
    [HideInInspector]
    public CanonSkinUnlockedEvent onNewCanonSkinUnlocked = new CanonSkinUnlockedEvent();
    [HideInInspector]
    public AmbianceSkinUnlockedEvent onNewAmbianceSkinUnlocked = new AmbianceSkinUnlockedEvent();
    [HideInInspector]
    public UnityEvent    onCurrenciesChanged;
    [HideInInspector]
    public UnityEvent    onLevelChanged;
    [HideInInspector]
    public UnityEvent    onLevelCleared;
    [HideInInspector]
    public UnityEvent    onBestScoreChanged;
    [HideInInspector]
    public UnityEvent    onIapPurchase;
    [HideInInspector]
    public PurchaseFailedEvent onIapFailed = new PurchaseFailedEvent();
    [HideInInspector]
    public UnityEvent    onSkinChanged;
    [HideInInspector]
    public UnityEvent    onCanonSkinChanged;
    [HideInInspector]
    public UnityEvent    onNewSkinsListChanged;
    /// <summary>
    /// InitCanonSkin and SetCanonSkin set this value. After InitCanonSkin it holds a skin from the
    /// active canon list, falling back to the list's first entry.
    /// </summary>
    public CanonSkinDef CurrentCanonSkin { get; private set; }
    /// <summary>
    /// OnWinCurrency adds to this during a run, game start resets it, and ApplyPendingCurrency
    /// moves it into the saved currency.
    /// </summary>
    public int PendingCurrency { get; private set; }

    /// <summary>
    /// These lists hold skins unlocked by achievements during this session. They live only in
    /// memory, so the "new" markers are lost when the app restarts, and only the Clear methods
    /// empty them.
    /// </summary>
    private List<CanonSkinDef>     newCanonsSkin = new List<CanonSkinDef>();
    private List<AmbianceSkinDef> newAmbiancesSkins = new List<AmbianceSkinDef>();

    /// <summary>
    /// This flag limits doubling to once per run. It stays set after banking and is cleared only
    /// when the next game starts.
    /// </summary>
    private bool pendingCurrencyDoubled = false;

    [HideInInspector]
    public UnityEvent onIapStarted;
    [HideInInspector]
    public UnityEvent onIapSuccess;

    [HideInInspector]
    public UnityEvent onIapUpdated;
    public bool IapReady { get; private set; }

    /// <summary>
    /// PlayerPrefs key that SetPlayerCohort writes and removes. ResetData's DeleteAll also clears
    /// it.
    /// </summary>
    private const string PrefsCohort = "DalmevanSauce_Cohort";
    public UnityEvent onCohortChanged;

    [HideInInspector]
    public UnityEvent onChallmengesSeenListChanged;

    /// <summary>
    /// The core game listeners are added here, before Start calls Quit and warms up the game, so no
    /// event raised during the first run is missed.
    /// </summary>
    public void Awake()
    {
        DalmevanSauce.RegisterPurchaseDelegate(this);

        DalmevanSauce.SetInterstitialAdsDisplayConditions(60, 60, 3);
        
        Application.targetFrameRate = 60;

        coreGame.onSectionEnded.AddListener(OnSectionEnded);
        coreGame.onGameOver.AddListener(OnGameOver);
        coreGame.onChallengeSucceed.AddListener(OnChallengeComplete);
        coreGame.onGameStarted.AddListener(OnGameStarted);
        coreGame.onGameEnded.AddListener(OnGameEnded);
        coreGame.onWinCurrency.AddListener(OnWinCurrency);

        achievementsController.onAchievementDone.AddListener(OnAchievementDone);
    }

    public void Start()
    {
        // Skins are set up first, so the canon prefab is already assigned when Quit warms up the
        // core game.
        InitCanonSkin();
        InitAmbianceSkin();
        UniqueInstance<AmbianceController>.Instance.UpdateAmbiance(GetPlayerLevel());
        Quit();
        UniqueInstance<LocalizationManager>.Instance.SetLanguage(SystemLanguage.ChineseSimplified);
    }

    /// <summary>
    /// The level index is read from the saved inventory, so a restart replays the player's current
    /// level and not a challenge.
    /// </summary>
    public void Restart()
    {
        coreGame.SetCurrentLevelIdx(GetPlayerLevel());
        coreGame.Restart();
    }

    /// <summary>
    /// Returns to the warm-up state. Listeners are notified, the level index is reset from saved
    /// data, and any active challenge is cleared, so the next Go starts a normal level.
    /// </summary>
    public void Quit()
    {
        onGameExited.Invoke();
        
        coreGame.SetCurrentLevelIdx(GetPlayerLevel());
        coreGame.ClearChallenge();
        coreGame.Warmup();
    }

    public void Go()
    {   
        coreGame.Go();
    }

    /// <summary>
    /// The best score changes only on a strictly higher score: with a best of 120, a score of 150
    /// stores 150 and a score of 120 changes nothing. The leaderboard gets every score. This method
    /// does not save; callers call SaveData after it.
    /// </summary>
    private void OnScore()
    {
        if (coreGame.Score > GetBestScore())
        {
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, coreGame.Score);
            onBestScoreChanged.Invoke();
        }

        socialController.ReportScoreToLeaderboard(coreGame.Score, LeaderboardAppId.DEFAULT);
    }

    /// <summary>
    /// Progress happens only at the end of the last section, and only outside a challenge, so
    /// challenge runs never advance the level or record a score. SaveData comes after OnScore,
    /// which writes the new level and any new best score in one save.
    /// </summary>
    private void OnSectionEnded()
    {
        if (coreGame.IsLastSection)
        {
            onLevelCleared.Invoke();

            if (coreGame.CurrentChallenge == null)
            {
                savedDataController.SavedData.inventory.AddReward(SavedDataTUType.LEVEL_IDX, 1);
                OnScore();
                savedDataController.SaveData();
                onLevelChanged.Invoke();
                UpdateRandomAmbiancePool();
            }
        }
    }

    private void OnGameStarted()
    {
        // Currency still pending from the previous run is dropped here, so ApplyPendingCurrency
        // has to run before the next game starts.
        ResetPendingCurrency();
    }
    private void OnGameEnded()
    {
    }

    /// <summary>
    /// A game over keeps the level and records only the score.
    /// </summary>
    private void OnGameOver()
    {
        OnScore();
        savedDataController.SaveData();
    }

    public int GetBestScore()
    {
        return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
    }

    public void ResetData()
    {
        // DeleteAll also wipes the cohort key and the premium flag, which is why onCohortChanged
        // is raised at the end. Quit runs after the saved data is reset, so the warm-up uses level
        // index read from the cleared data.
        PlayerPrefs.DeleteAll();
        
        savedDataController.ResetData();
        onCurrenciesChanged.Invoke();
        onLevelChanged.Invoke();
        UpdateRandomAmbiancePool();
        Quit();

        onCohortChanged.Invoke();
    }

    public int GetPlayerLevel() 
    { 
        return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.LEVEL_IDX); 
    }

    /// <summary>
    /// Runs the same steps as a normal level clear, minus the score, then returns to warm-up on the
    /// new level.
    /// </summary>
    public void DebugNextLevel()
    {
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.LEVEL_IDX, 1);
        savedDataController.SaveData();
        onLevelChanged.Invoke();
        UpdateRandomAmbiancePool();
        Quit();
    }

    public bool HasAnythingNew()
    {
        return HasAnyNewSkin() || HasAnyChallengeGroupUnSeen();
    }

    /// <summary>
    /// A skin with an empty featureOnly is always available. Otherwise the named feature must be
    /// active.
    /// </summary>
    public bool IsSkinAvailable(SkinBase skin)
    {
        return string.IsNullOrEmpty(skin.featureOnly) || UniqueInstance<FeaturesController>.Instance.IsFeatureActive(skin.featureOnly);
    }

    public bool HasAnyNewSkin()
    {
        return HasNewAmbianceSkin() || HasNewCanonSkin();
    }
    
    /// <summary>
    /// Checks run in this order. A null skin counts as unlocked. A purchased skin is unlocked. A
    /// skin with no achievement is free only at cost 0: a 50-cost skin stays locked until
    /// PurchaseSkin records it. An achievement id with no definition never unlocks. Otherwise the
    /// achievement must be done.
    /// </summary>
    public bool IsSkinUnlocked(SkinBase skin)
    {
        if (skin == null)
        {
            return true;
        }
        
        if (WasSkinPurchased(skin))
        {
            return true;
        }
        
        if (string.IsNullOrEmpty(skin.unlockAchievementId))
        {
            return skin.purchaseCost == 0;
        }
        var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);
        if (achDef == null)
        {
            Debug.LogErrorFormat("Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", skin.name, skin.unlockAchievementId);
            return false;
        }
        var state = achievementsController.GetState(achDef);
        return state != null && achievementsController.IsDone(achDef, state); 
    }

    /// <summary>
    /// Feeds a progress display. A purchase-only skin reports 0/1, or 1/1 once bought. An undefined
    /// achievement reports 0/0. Otherwise it reports the achievement's progress over targetCount,
    /// with 0 when no state exists yet. For achievement-linked skins a purchase does not change
    /// these numbers.
    /// </summary>
    public void GetSkinUnlockCompletionData(SkinBase skin, out int currentValue, out int targetValue)
    {
        if (string.IsNullOrEmpty(skin.unlockAchievementId))
        {
            if (WasSkinPurchased(skin))
            {
                currentValue = 1;
                targetValue = 1;
                return;
            }
            currentValue = 0;
            targetValue = 1;   
            return;
        }
        var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);
        if (achDef == null)
        {
            Debug.LogErrorFormat("Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", skin.name, skin.unlockAchievementId);
            currentValue = 0;
            targetValue = 0;
            return;
        }

        var state = achievementsController.GetState(achDef);

        targetValue = achDef.targetCount;
        if (state == null)
        {
            currentValue = 0;
            return;
        }
        currentValue = state.progress;
        return;
    }

    /// <summary>
    /// Both counts skip unavailable skins. The canon side follows GetCanonsSkinsList, so the totals
    /// change when the reduced-skins feature is toggled.
    /// </summary>
    public int GetTotalSkinsCount()
    {
        return metaDef.ambiancesSkins.Count(s => IsSkinAvailable(s)) + GetCanonsSkinsList().Count(s => IsSkinAvailable(s));
    }

    public int GetUnlockedSkinsCount()
    {
        return metaDef.ambiancesSkins.Count(s => IsSkinAvailable(s) && IsSkinUnlocked(s)) + GetCanonsSkinsList().Count(s => IsSkinAvailable(s) && IsSkinUnlocked(s));
    }
    

    private void OnAchievementDone(CTAchievementDef ach)
    {
        // The achievement is reported as 100 percent complete. Find returns the first skin in each
        // list whose unlockAchievementId matches, so one achievement can unlock one canon skin and
        // one ambiance skin, each raising its own events.
        socialController.ReportAchievement(ach.id, 100.0);
        var canSkin = GetCanonsSkinsList().Find(s => s.unlockAchievementId == ach.id);
        if (canSkin != null)
        {
            newCanonsSkin.Add(canSkin);
            onNewCanonSkinUnlocked.Invoke(canSkin);
            onNewSkinsListChanged.Invoke();
        }
        
        var ambSkin = metaDef.ambiancesSkins.Find(s => s.unlockAchievementId == ach.id);
        if (ambSkin != null)
        {
            newAmbiancesSkins.Add(ambSkin);
            onNewAmbianceSkinUnlocked.Invoke(ambSkin);
            onNewSkinsListChanged.Invoke();
        }
    }

    public bool IsNew(CanonSkinDef canSkin)
    {
        return newCanonsSkin.Contains(canSkin);
    }
    public bool IsNew(AmbianceSkinDef ambSkin)
    {
        return newAmbiancesSkins.Contains(ambSkin);
    }

    public bool HasNewCanonSkin()
    {
        return newCanonsSkin.Count > 0;
    }
    
    public void ClearNewCanonSkins()
    {
        newCanonsSkin.Clear();
        onNewSkinsListChanged.Invoke();
    }
    

    public bool HasNewAmbianceSkin()
    {
        return newAmbiancesSkins.Count > 0;
    }
    
    public void ClearNewAmbiancesSkins()
    {
        newAmbiancesSkins.Clear();
        onNewSkinsListChanged.Invoke();
    }
    
    /// <summary>
    /// Purchases are matched by skin name, so renaming a skin asset separates it from its purchase
    /// record.
    /// </summary>
    public bool WasSkinPurchased(SkinBase skin)
    {
        return savedDataController.SavedData.purchasedSkins.Contains(skin.name);
    }
    
    public bool PurchaseSkin(SkinBase skin)
    {
        // Nothing is recorded or saved unless PayCost succeeds in charging the skin's cost in
        // currency.
        if (savedDataController.SavedData.inventory.PayCost(new SavedDataTU(SavedDataTUType.CURRENCY, skin.purchaseCost)))
        {
            savedDataController.SavedData.purchasedSkins.Add(skin.name);
            savedDataController.SaveData();
            onSkinChanged.Invoke();
            onCurrenciesChanged.Invoke();
            return true;
        }
        return false;
    }

    
    
    /// <summary>
    /// The active feature flag picks the reduced canon list. A saved skin that is missing from the
    /// chosen list makes InitCanonSkin fall back to the first entry.
    /// </summary>
    public List<CanonSkinDef> GetCanonsSkinsList()
    {
        if (UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_LESS_SKINS))
        {
            return metaDef.canonSkinsLess;
        }
        return metaDef.canonSkins;
    }
    
    
    public void InitCanonSkin()
    {
        // Init saved canon skin
        CurrentCanonSkin = GetCanonsSkinsList().Find(s => s.name == savedDataController.SavedData.canonSkin);
        if (CurrentCanonSkin == null)
        {
            // Assumes the active canon list is not empty.
            CurrentCanonSkin = GetCanonsSkinsList()[0];
        }
        coreGame.SetCanonPrefab(CurrentCanonSkin.prefab);
        UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(CurrentCanonSkin);
    }

    public void SetCanonSkin(CanonSkinDef def)
    {
        if (def == null)
        {
            Debug.LogError("Can not set null canon skin (and random canon skin not implemented)");
            return;
        }
        // A locked skin is ignored without notice. On success the prefab, the ambiance controller
        // and the saved name are updated before the events fire.
        if (!IsSkinUnlocked(def))
        {
            return;
        }

        CurrentCanonSkin = def;
        coreGame.SetCanonPrefab(def.prefab);
        UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(def);
        savedDataController.SavedData.canonSkin = def.name;
        savedDataController.SaveData();
        onCanonSkinChanged.Invoke();
        onSkinChanged.Invoke();
    }
    
    public bool IsCurrentCanonSkin(CanonSkinDef def)
    {
        return def.name == savedDataController.SavedData.canonSkin;
    }

    public void InitAmbianceSkin()
    {
        // Init saved ambiance skin
        var savedSkinDef = metaDef.ambiancesSkins.Find(s => s.name == savedDataController.SavedData.ambianceSkin);
        // An empty saved name means random mode, as written by SetRandomAmbiance. A name that
        // matches no skin also falls back to random.
        if (savedSkinDef == null)
        {
            SetRandomAmbiance();
            return;
        }
        UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(savedSkinDef);
    }
    
    public void SetAmbianceSkin(AmbianceSkinDef def)
    {
        if (def == null)
        {
            // Null stands for the random ambiance option, which matches
            // IsCurrentAmbianceSkin(null).
            SetRandomAmbiance();
            return;
        }
        
        if (!IsSkinUnlocked(def))
        {
            return;
        }
        UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(def);
        savedDataController.SavedData.ambianceSkin = def != null ? def.name : string.Empty;
        savedDataController.SaveData();
        onSkinChanged.Invoke();
    }
    
    public void SetRandomAmbiance()
    {
        // The pool is rebuilt before random mode is forced, so it reflects the current unlocks.
        // Saving an empty name marks random mode for InitAmbianceSkin and IsCurrentAmbianceSkin.
        UpdateRandomAmbiancePool();
        UniqueInstance<AmbianceController>.Instance.ForceRandomAmbiancePool();
        savedDataController.SavedData.ambianceSkin = string.Empty;
        savedDataController.SaveData();
        onSkinChanged.Invoke();
    }

    /// <summary>
    /// Joins the ambiancesList of every unlocked ambiance skin in metaDef order. It is called after
    /// level changes and data resets so the pool follows current unlock state.
    /// </summary>
    public void UpdateRandomAmbiancePool()
    {
        List<AmbianceDef> pool = new List<AmbianceDef>();
        foreach (var skinDef in metaDef.ambiancesSkins)
        {
            if (IsSkinUnlocked(skinDef))
            {
                pool.AddRange(skinDef.ambiancesList);
            }
        }
        UniqueInstance<AmbianceController>.Instance.UpdateRandomAmbiancePool(pool);
    }
    
    public bool IsCurrentAmbianceSkin(AmbianceSkinDef def)
    {
        // Null asks whether random mode is active, meaning the saved name is empty.
        if (def == null)
        {
            return string.IsNullOrEmpty(savedDataController.SavedData.ambianceSkin);
        }
        return def.name == savedDataController.SavedData.ambianceSkin;
    }

    
    
    
    private void OnWinCurrency(int count)
    {
        PendingCurrency += count;
    }

    private void ResetPendingCurrency()
    {
        PendingCurrency = 0;
        pendingCurrencyDoubled = false;
    }

    /// <summary>
    /// Zeroing after banking stops a second call from paying again. For example, 30 won and doubled
    /// to 60 credits 60 once.
    /// </summary>
    public void ApplyPendingCurrency()
    {
        WinCurrencies(PendingCurrency);
        PendingCurrency = 0;
    }

    /// <summary>
    /// True only when both currency features are active, no doubling has happened this run, and a
    /// rewarded video is ready. In the editor the video check is skipped.
    /// </summary>
    public bool CanDoublePendingCurrency()
    {
        return
            UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_CURRENCIES) &&
            UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_CURRENCIES_DOUBLE) &&
            !pendingCurrencyDoubled &&
            (DalmevanSauce.IsRewardedVideoAvailable() || Application.isEditor);
    }
    
    /// <summary>
    /// The video result arrives in a callback, and result is invoked in both branches. In the
    /// editor the payout is doubled even without a completed video: 25 pending becomes 50.
    /// </summary>
    public void DoublePendingCurrency(Action<bool> result)
    {
        DalmevanSauce.ShowRewardedVideo((completed) =>
        {
            if (completed || Application.isEditor)
            {
                pendingCurrencyDoubled = true;
                PendingCurrency = PendingCurrency * 2;
                result.Invoke(true);
            }
            else
            {
                result.Invoke(false);
            }
        });
    }

    private void WinCurrencies(int count)
    {
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, count);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke();
    }
    
    public int GetCurrencies()
    {
        return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.CURRENCY);
    }

    public void PurchasePremium()
    {
        // Does nothing for premium users. onIapStarted fires before the store call, and the
        // outcome comes back through OnPurchaseComplete or OnPurchaseFailure.
        if (!DalmevanSauce.IsPremium())
        {
            onIapStarted.Invoke();
            DalmevanSauce.Purchase(metaDef.premiumIapId);
        }
    }

    public void DisablePremium()
    {
        // Removes the stored premium flag and asks IAP listeners to refresh.
        PlayerPrefs.DeleteKey("DalmevanSauce.Premium");
        onIapUpdated.Invoke();
    }
    public void OnInitializeSuccess()
    {
        // IapReady reports whether store initialization succeeded. Listeners re-read it on
        // onIapUpdated.
        IapReady = true;
        onIapUpdated.Invoke();
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        IapReady = false;
        onIapUpdated.Invoke();
    }

    public void OnPurchaseComplete(string productId)
    {
        // Only the premium product hides the banner and enables premium. The success events fire
        // for any completed product.
        if (metaDef.premiumIapId == productId)
        {
            DalmevanSauce.HideBanner();
            DalmevanSauce.EnablePremium();
        }
        onIapSuccess.Invoke();
        onIapUpdated.Invoke();
    }

    public void RestorePurchases()
    {
        DalmevanSauce.RestorePurchases();
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failure " + reason);
        onIapFailed.Invoke(reason);
        onIapUpdated.Invoke();
    }

    public void Rich()
    {
        savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, 100000);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke();
    }
    
    public void Poor()
    {
        savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, 0);
        savedDataController.SaveData();
        onCurrenciesChanged.Invoke();
    }

    public void TestRewarded()
    {
        DalmevanSauce.ShowRewardedVideo(success =>
        {
            Debug.Log("Rewarded ad test result : " + success);
            if (success)
            {
                savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, GetBestScore() + 1);
            }
        });
    }

    public void SetPlayerCohort(string cohort)
    {
        // A null cohort removes the override. Either way the feature cache is cleared, so later
        // IsFeatureActive calls use the new cohort, and Quit rebuilds the warm-up state under it.
        if (cohort == null)
        {
            if (PlayerPrefs.HasKey(PrefsCohort))
            {
                PlayerPrefs.DeleteKey(PrefsCohort);
            }
        }
        else
        {
            PlayerPrefs.SetString(PrefsCohort, cohort);
        }

        UniqueInstance<FeaturesController>.Instance.ClearCache();
        onCohortChanged.Invoke();
        Quit();
    }

    public void UnlockAllAchievements()
    {
        achievementsController.UnlockAll();
    }


    public static bool IsChallengesOn()
    {
        return UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_CHALLENGES);
    }

    /// <summary>
    /// A group unlocks once the player's level reaches its minLevel, inclusive.
    /// </summary>
    public bool IsChallengeListUnlocked(ChallengesListDef list)
    {
        return GetPlayerLevel() >= list.minLevel;
    }

    public bool HasAnychallengeGroupUnlocked()
    {
        return GetPlayerLevel() >= GetFirstChallengeGroupLevel();
    }

    public int GetFirstChallengeGroupLevel()
    {
        // Finds the lowest minLevel across groups: groups at 3 and 5 give 3. With no groups it
        // returns int.MaxValue, so HasAnychallengeGroupUnlocked is then false for any lower level.
        var min = int.MaxValue;
        foreach (var group in metaDef.challengeGroups)
        {
            if (group.minLevel <= min)
            {
                min = group.minLevel;
            }
        }
        return min;
    }
    
    public bool TryStartChallenge(ChallengesListDef list, ChallengeDef def)
    {
        // IsChallengeUnlocked returns true for every challenge, so this call always starts the
        // challenge.
        if (IsChallengeUnlocked(def))
        {
            coreGame.StartChallenge(list, def);
            return true;
        }
        return false;
    }

    public bool WasChallengeDone(ChallengeDef def)
    {
        return savedDataController.SavedData.completedChallenges.Contains(def.name);
    }

    public bool IsChallengeUnlocked(ChallengeDef def)
    {
        return true;
    }

    private void OnChallengeComplete(ChallengeDef challenge)
    {
        // Each challenge name is stored once, so GetCompletedChallengesCount counts distinct
        // challenges. Quit then clears the challenge and returns to warm-up.
        if (!WasChallengeDone(challenge))
        {
            savedDataController.SavedData.completedChallenges.Add(challenge.name);
            savedDataController.SaveData();
        }
        Quit();
    }

    public int GetTotalChallengesCount()
    {
        // Sums the challenges across all groups, whatever their minLevel.
        return metaDef.challengeGroups.Sum(c => c.challenges.Count);
    }

    public int GetCompletedChallengesCount()
    {
        return savedDataController.SavedData.completedChallenges.Count;
    }
    
    public void SetChallengeGroupSeen(ChallengesListDef group)
    {
        // A locked group cannot be marked seen, so it still shows as new once the player's level
        // unlocks it.
        if (!IsChallengeListUnlocked(group))
        {
            return;
        }
        if (!savedDataController.SavedData.seenChallengesGroup.Contains(group.name))
        {
            savedDataController.SavedData.seenChallengesGroup.Add(group.name);
            savedDataController.SaveData();
            onChallmengesSeenListChanged.Invoke();
        }
    }

    public bool WasChallengeGroupSeen(ChallengesListDef group)
    {
        return savedDataController.SavedData.seenChallengesGroup.Contains(group.name);
    }

    public bool HasAnyChallengeGroupUnSeen()
    {
        // With challenges disabled, nothing counts as unseen. Otherwise any unlocked group that is
        // not yet in the seen list returns true.
        if (!IsChallengesOn())
        {
            return false;
        }
        
        foreach (var group in metaDef.challengeGroups)
        {
            if (IsChallengeListUnlocked(group) && !savedDataController.SavedData.seenChallengesGroup.Contains(group.name))
            {
                return true;
            }
        }
        return false;
    }

    public bool WasFireModeTutoSeen()
    {
        return savedDataController.SavedData.fireModeTutoSeen;
    }
    
    public void SetFireModeTutoSeen()
    {
        // The tutorial flag is saved immediately, so it stays set across sessions.
        savedDataController.SavedData.fireModeTutoSeen = true;
        savedDataController.SaveData();
    }
    
    public bool WasMachineGunTutoSeen()
    {
        return savedDataController.SavedData.machineGunTutoSeen;
    }
    
    public void SetMachineGunTutoSeen()
    {
        savedDataController.SavedData.machineGunTutoSeen = true;
        savedDataController.SaveData();
    }
}
