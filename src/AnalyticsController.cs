/*
 * Turns core-game and app events into colon-separated GameAnalytics design events, and passes game
 * start and finish to DalmevanSauce. Start subscribes each handler, and each handler reads its
 * details from app and app.coreGame when its event fires. Most handlers wrap their work in a try,
 * so an exception is logged instead of being thrown back to the event's invoker.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsController : MonoBehaviour {
	[SerializeField] AppController app;

	private void Start() {
		// app and its coreGame must be assigned before Start runs; this class never removes these
		// listeners.
		app.coreGame.onGameStarted.AddListener(OnGameStarted);
		app.coreGame.onGameOver.AddListener(OnGameOver);
		app.coreGame.onSectionEnded.AddListener(OnSectionEnded);
		app.coreGame.onSectionStarted.AddListener(OnSectionStarted);
		app.coreGame.onGameContinued.AddListener(OnGameContinued);
		app.onLevelChanged.AddListener(OnLevelUp);
		app.coreGame.onChallengeSucceed.AddListener(OnChallengeComplete);
		app.onCanonSkinChanged.AddListener(OnCanonSkinChanged);
	}

	void OnChallengeComplete (ChallengeDef challenge) {
		// Unlike most handlers here, an exception from this call is not caught.
		GameAnalytics.NewDesignEvent("Challenge:" + challenge.name + ":Completed");
	}

	void OnLevelUp () {
		// For player level 3 this sends "LevelUp:3".
		GameAnalytics.NewDesignEvent("LevelUp:"+app.GetPlayerLevel().ToString());
	}

	void OnGameStarted ()
	{
		try {
			DalmevanSauce.OnGameStarted();
			// A null CurrentChallenge means an ordinary level: level 5 gives "Level:5:Started",
			// and a challenge named Foo gives "Challenge:Foo:Started".
			if (app.coreGame.CurrentChallenge == null) GameAnalytics.NewDesignEvent ("Level:" + app.GetPlayerLevel ().ToString () + ":Started");
			else GameAnalytics.NewDesignEvent("Challenge:" + app.coreGame.CurrentChallenge.name + ":Started");
			// This shares one try with the calls above, so if any of them throws, the skin event
			// is skipped.
			GameAnalytics.NewDesignEvent("CanonSkinStartGame:" + app.CurrentCanonSkin.name);
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
	}

	void OnGameOver()
	{
		try {
			// Reports the loss with the current score before the section and level events.
			DalmevanSauce.OnGameFinished( false, app.coreGame.Score);
			GameAnalytics.NewDesignEvent("SectionFailed:" + app.coreGame.CurrentSection.name);
			// The index is sent next to the section name to show where the run failed.
			GameAnalytics.NewDesignEvent("SectionFailedIndex:" + app.coreGame.CurrentSectionIdx.ToString());
			if (app.coreGame.CurrentChallenge == null) GameAnalytics.NewDesignEvent("Level:" + app.GetPlayerLevel().ToString() + ":Failed");
			else GameAnalytics.NewDesignEvent("Challenge:" + app.coreGame.CurrentChallenge.name + ":Failed");
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
	}

	void OnSectionStarted ()
	{
		try {
			GameAnalytics.NewDesignEvent("SectionStarted:"+app.coreGame.CurrentSection.name);
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
	}

	void OnSectionEnded ()
	{
		try {
			GameAnalytics.NewDesignEvent("SectionSucceed:"+app.coreGame.CurrentSection.name);
		} catch (System.Exception e) {
			Debug.LogException(e);
		}

		// Each finished section is reported first. Only the last one also reports a win, in its
		// own try block so a failure above cannot block it; a challenge's win is reported as
		// completed.
		if (app.coreGame.IsLastSection) {
			try {
				DalmevanSauce.OnGameFinished (true, app.coreGame.Score);
				// Only ordinary levels send a Won event here.
				if (app.coreGame.CurrentChallenge == null) GameAnalytics.NewDesignEvent ("Level:" + app.GetPlayerLevel ().ToString () + ":Won");
			} catch (System.Exception e) {
				Debug.LogException (e);
			}
		}
	}

	void OnGameContinued ()
	{
		try {
			GameAnalytics.NewDesignEvent("SectionContinued:"+app.coreGame.CurrentSection.name);
			// Reports where the player resumed, in the same name and index form as a failure.
			GameAnalytics.NewDesignEvent("SectionContinuedIndex:" + app.coreGame.CurrentSectionIdx.ToString());
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
	}

	void OnCanonSkinChanged () {
		try {
			// Sent on each skin change, unlike CanonSkinStartGame, which is sent once per game
			// start.
			GameAnalytics.NewDesignEvent("CanonSkinSelect:"+app.CurrentCanonSkin.name);
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
	}
}
