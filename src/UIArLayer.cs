/*
 * Updates the AR overlay every frame from the AR director's state and passes help and toggle
 * requests from the UI on to it.
 */
using UnityEngine;

public class UIArLayer : MonoBehaviour
{
    [SerializeField]
    private AppController appController;
    [SerializeField]
    private GameObject arNotFound;
    [SerializeField]
    private GameObject arHelpButton;
    [SerializeField]
    private UIMenu arHelpPopup;

    private void Update()
    {
        arNotFound.SetActive(appController.coreGame.CurrentState == CoreController.GameState.STARTED && appController.arDirector.IsArOn && !appController.arDirector.IsTracking);
        arHelpButton.SetActive(appController.arDirector.IsArOn);
    }

    public void ArHelp()
    {
        arHelpPopup.Show();
    }

    public void ToggleAr(bool on)
    {
        // ToggleAr takes no target value, so it is called only when the requested state differs
        // from the current one.
        if (on != appController.arDirector.IsArOn)
        {
            appController.arDirector.ToggleAr();
        }
    }
}
