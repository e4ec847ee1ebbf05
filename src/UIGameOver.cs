/*
 * Runs the game-over menu. Show resets the score and level counters and starts the continue
 * countdown. Update then either keeps the countdown running with continue shown or swaps to retry.
 * The continue and quit buttons go through ad calls before acting.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : UIMenu
{
    [SerializeField] UIIncrementableCounter scoreCounter;
    [SerializeField] UIIncrementableCounter levelCounter;
    [SerializeField] GameObject best;
    [SerializeField] GameObject continueBtn;
    [SerializeField] Image continueGauge;
    [SerializeField] UIIncrementableCounter continueBallCount;
    [SerializeField] UIIncrementableCounter continueTimer;
    [SerializeField] GameObject retryButton;
    [SerializeField] string rewardReasonTxt;

    /// <summary>
    /// Time.time at the last Show; Update measures the countdown from this value.
    /// </summary>
    float showTime;
    /// <summary>
    /// Becomes nonzero once the interstitial has been queued, after which the queue call is
    /// skipped; Show never resets it.
    /// </summary>
    int failNum;

    public void Start()
    {
    }

    public override void Show()
    {
        base.Show();
        scoreCounter.Init(0);
        scoreCounter.SetTargetValue(appController.coreGame.Score);

        levelCounter.Init(appController.GetPlayerLevel() + 1);
        // Continuing needs both the game's permission and a ready rewarded video.
        bool canContinue = appController.coreGame.CanContinue() && DalmevanSauce.IsRewardedVideoAvailable();
        continueBtn.SetActive(canContinue);

        continueBallCount.Init(appController.coreGame.coreDef.continueBallCount);
        showTime = Time.time;
    }

    private void Update()
    {
        float time = Time.time - showTime;
        // Fraction of the countdown elapsed. With continueDuration 5 and 2 seconds gone, perc is
        // 0.4 and the timer shows (int)(5 - 2 + 1) = 4.
        float perc = time / appController.coreGame.coreDef.continueDuration;
        // Retry replaces continue once time runs out, the game forbids continuing, or no rewarded
        // video is ready outside the editor; in the editor a missing video does not end the
        // countdown.
        if (perc > 1 || appController.coreGame.CanContinue() == false || (!DalmevanSauce.IsRewardedVideoAvailable() && !Application.isEditor))
        {
            continueBtn.SetActive(false);
            retryButton.SetActive(true);
        }
        else
        {
            if (failNum == 0)
            {
                AdsManagerInfo.Instance.AddInsertScreenAds(() => { });
                failNum++;
            }

            continueBtn.SetActive(true);
            continueGauge.fillAmount = perc;
            continueTimer.Init((int)(appController.coreGame.coreDef.continueDuration - time + 1));
            retryButton.SetActive(false);
        }
    }

    public void Continue()
    {
        // The game continues only when the video was watched to completion; otherwise nothing
        // happens here.
        DalmevanSauce.ShowRewardedVideo(completed =>
        {
            if (completed)
                appController.coreGame.Continue();
        });
    }

    public void Quit()
    {
        // Quitting waits for the interstitial's callback.
        DalmevanSauce.ShowInterstitial(() => appController.Quit());
    }
}
