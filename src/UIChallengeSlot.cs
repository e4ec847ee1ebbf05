/*
 * One challenge entry: Setup stores its list and challenge, fills the display at once and wires
 * the button to ask the app to start that challenge.
 */
using UnityEngine;
using UnityEngine.UI;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;

public class UIChallengeSlot : MonoBehaviour
{
    [SerializeField]
    Animator animator;
    [SerializeField]
    TextWrapper text;
    [SerializeField]
    Button button;

    public ChallengeDef Def { get; private set; }
    public ChallengesListDef List { get; private set; }
    
    public void Setup(AppController app, ChallengesListDef list, ChallengeDef challenge)
    {
        this.List = list;
        this.Def = challenge;

        Refresh(app);

        button.onClick.AddListener(() => OnClick(app));
    }

    private void OnClick(AppController app)
    {
        app.TryStartChallenge(List, Def);
    }

    /// <summary>
    /// Sets the animator's Done and Unlocked flags from the app's records and shows the challenge's
    /// display name; it is called again when progress changes.
    /// </summary>
    public void Refresh(AppController app)
    {
        animator.SetBool("Done", app.WasChallengeDone(Def));
        animator.SetBool("Unlocked", app.IsChallengeUnlocked(Def));

        text.text = Def.displayName;
    }
}
