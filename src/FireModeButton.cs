/*
 * Drives the fire-mode gauge and button. The click plays an ad whose callback sets the score to
 * the unlock score, then starts fire mode and marks the tutorial seen. Refresh shows either the
 * machine-gun balls left or the progress toward unlock.
 */
using UnityEngine;
using OHM.UnityToolkit.UI;
using UnityEngine.UI;

public class FireModeButton : MonoBehaviour {
	[SerializeField]
	private UIIncrementableGauge gauge;		
	[SerializeField]
	private Animator anim;
	[SerializeField]
	private Button button;
	[SerializeField]
	private GameObject tuto;
	private bool showTuto;

	public void Setup (AppController app) {
		button.onClick.AddListener(delegate {
           AdsManagerInfo.Instance.PlayAdsVideo(() =>
           {
				app.coreGame.FireModeScore = app.coreGame.CurrentFireModeDef.fireModeUnlockScore;
           });
			// This runs as soon as the ad is requested, not inside the ad callback.
			app.coreGame.StartFireMode();
			showTuto = false;
			app.SetFireModeTutoSeen();
		});		
		
		// The tutorial hint stays possible only until the first click or if it was already seen.
		showTuto = !app.WasFireModeTutoSeen();
	}

	public void Refresh (AppController appController) {
		bool fire = appController.coreGame.OnFire;
		float progress;
		
		// For example, 15 of 30 machine-gun balls gives 0.5 while on fire; a score of 80 with an
		// unlock score of 100 gives 0.8 otherwise.
		if (fire) {
			progress = (float) appController.coreGame.MachineGunBallCount / appController.coreGame.coreDef.machineGunBallCount;
		} else {
			progress = (float) appController.coreGame.FireModeScore / appController.coreGame.CurrentFireModeDef.fireModeUnlockScore;
		}
		
		anim.SetBool("Fire", fire);		
		gauge.SetTargetValue(progress, 0f);
		
		bool ready = progress >= 1f;
		anim.SetBool("Ready", ready);			
		tuto.SetActive(ready && showTuto);
	}

	public void SetFireMode (bool fireMode) {				
	}
}
