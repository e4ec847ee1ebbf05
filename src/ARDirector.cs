using UnityEngine;

/// <summary>
/// Switches AR on and off for the game camera. It is the only caller of the scene's
/// ARController.Setup.
/// </summary>
public class ARDirector : MonoBehaviour
{
	[SerializeField]
	private AppController app;

	[SerializeField]
	public ARController controller;

	public bool IsArOn { get; private set; }

	public bool IsTracking
	{
		get { return controller.IsTracking; }
	}

	public void ToggleAr()
	{
		if (IsArOn)
		{
			controller.StopAr();
			IsArOn = false;
		}
		else
		{
			// The core game's camera follows the AR camera until AR stops.
			Camera cam = app.coreGame.cam;
			controller.Setup(app.coreGame, cam.transform, cam);
			controller.InitAR();
			IsArOn = true;
		}
	}
}
