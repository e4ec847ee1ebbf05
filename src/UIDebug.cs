/*
 * Drives a debug panel. Toggle handlers switch scene objects, a camera layer and game flags on or
 * off. Each Open or Search method refills one shared result list with buttons, and each button
 * applies a single choice when clicked. All of those lists go through ClearSearchResult and then
 * AddSearchResult, so opening a new list discards the buttons of the previous one. Awake wires the
 * background hex field and the cohort listener and sets the camera colour. Start then writes the
 * version, cohort and AR text, which later cohort picks refresh.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Linq;
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;

public class UIDebug : MonoBehaviour
{
    [SerializeField] AppController app;

    [SerializeField] GameObject canon;

    [SerializeField] GameObject[] chests;

    [SerializeField] GameObject uiObject;
    [SerializeField] GameObject uiProgressionBar;
    [SerializeField] GameObject uiPopping;
    [SerializeField] GameObject uiBallCount;
    [SerializeField] GameObject fingerTrackingObject;
    [SerializeField] UIDebugToggle debugToggle;

    [SerializeField] Camera camera;

    [SerializeField] Button sectionButtonDefault;
    [SerializeField] Transform sectionsList;

    [SerializeField] CreativeAppController creativeApp;
    [SerializeField] InputField sectionInput;

    [SerializeField] InputField bgHex;
    [SerializeField] Image bgColorImg;

    [SerializeField] TextWrapper infos;

    [SerializeField] AmbiancesDef allAmbiances;

    [SerializeField] GameObject creativeAppOn;
    [SerializeField] GameObject creativeAppOff;


    [Header("Generic search")]
    [SerializeField] Transform searchResultList;
    [SerializeField] UIMenu searchResultMenu;
    [SerializeField] Button searchResultButtonPrefab;

    [Header("Balls skins")]
    [SerializeField] Button ballSkinsButtonPrefab;

    /// <summary>
    /// Starting background colour, which Awake writes into the hex field, the swatch and the
    /// camera; later edits change the camera and swatch but never this field.
    /// </summary>
    Color uniBgColor;

    void Awake()
    {
        // onEndEdit fires when editing ends rather than on each keystroke, so a half-typed hex
        // value never reaches the parser.
        bgHex.onEndEdit.AddListener(onEditBgColor);
        bgHex.text = "#" + ColorUtility.ToHtmlStringRGB(uniBgColor);
        bgColorImg.color = uniBgColor;

        if (sectionInput != null)
        {
            sectionInput.onEndEdit.AddListener(onEditSectionName);
        }

        camera.backgroundColor = uniBgColor;


        // Exactly one of the two objects ends up active, chosen by whether creative content is
        // available.
        creativeAppOn.SetActive(creativeApp.Available);
        creativeAppOff.SetActive(!creativeApp.Available);

        InitAbTest();
    }

    void ClearSearchResult()
    {
        // Destroy takes effect only at the end of the frame, so for that frame the old buttons
        // still sit under the list beside the new ones.
        foreach (Transform c in searchResultList)
        {
            Destroy(c.gameObject);
        }
    }

    /// <summary>
    /// Creates one button under searchResultList that runs the action on click; its label goes into
    /// the first Text found among the button's children.
    /// </summary>
    void AddSearchResult(UnityEngine.Events.UnityAction action, string name)
    {
        var button = Instantiate(searchResultButtonPrefab, searchResultList);
        button.onClick.AddListener(action);
        button.GetComponentInChildren<Text>().text = name;
    }

    public void OpenCABalls()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        if (creativeApp.Available)
        {
            // DEFAULT passes null to clear the forced skin. Each later entry captures its own
            // foreach variable, so each button applies the skin it is labelled with.
            AddSearchResult(() => { AmbianceController.Instance.ForceBallSkin(null); }, "DEFAULT");
            foreach (var ball in creativeApp.Def.ballSkins)
                AddSearchResult(() => { AmbianceController.Instance.ForceBallSkin(ball); }, ball.name);
        }
    }

    public void OpenCABallsPrefabs()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        if (creativeApp.Available)
        {
            // Null clears the ball override, and each other entry sets the prefab it names.
            AddSearchResult(() => { app.coreGame.OverrideBall = null; }, "DEFAULT");
            foreach (var ball in creativeApp.Def.ballsPrefabs)
                AddSearchResult(() => { this.app.coreGame.OverrideBall = ball; }, ball.name);
        }
    }

    public void OpenCATargetTextures()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        if (creativeApp.Available)
        {
            AddSearchResult(() => { AmbianceController.Instance.ForceTargetSkin(null); }, "DEFAULT");
            foreach (var t in creativeApp.Def.targetsSkins)
                AddSearchResult(() => { AmbianceController.Instance.ForceTargetSkin(t); }, t.name);
        }
    }

    public void OpenAmbiances()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        // Only DEFAULT also calls OnLevelChanged after clearing the ambiance; the named entries
        // instead force that ambiance's default canon skin.
        AddSearchResult(() => { AmbianceController.Instance.TryAmbiance(null); AmbianceController.Instance.OnLevelChanged(); }, "DEFAULT");
        foreach (var am in allAmbiances.ambiances)
            AddSearchResult(() =>
            {
                AmbianceController.Instance.TryAmbiance(am);
                AmbianceController.Instance.ForceCanonSkin(am.defaultCanonSkin);
            }, am.name);
    }

    public void OpenAbCohorts()
    {
        ClearSearchResult();
        searchResultMenu.Show();
        // Each pick also refreshes the info text, so the shown cohort matches the chosen one.
        AddSearchResult(() => { app.SetPlayerCohort(null); UpdateInfo(); }, "NO COHORT");
        foreach (var cohort in DalmevanSauce.GetAbTests())
        {
            AddSearchResult(() => { app.SetPlayerCohort(cohort); UpdateInfo(); }, cohort);
        }

        //Cohort not used
        AddSearchResult(() => {  }, "========================");
        // After an inert separator button, this lists the cohorts that some feature modifier names
        // but GetAbTests lacks, each listed once with an [OFF] prefix. For example, features
        // naming A, B and B with tests [A] yield a single [OFF]B button.
        foreach (var cohort in 
            UniqueInstance<FeaturesController>.Instance.def.features.SelectMany(f=>f.modifierCohort.Select(c=>c.cohort))
            .Except(DalmevanSauce.GetAbTests()).Distinct().ToList())
        {
            AddSearchResult(() => { app.SetPlayerCohort(cohort); UpdateInfo(); }, "[OFF]"+cohort);
        }
    }

    public void OpenSfxOverride(FX fx)
    {
        ClearSearchResult();
        searchResultMenu.Show();
        // Every button targets the fx passed in; DEFAULT passes a null clip and the rest pass
        // their own clip.
        AddSearchResult(() => { creativeApp.SetSfxOverride(fx, null); }, "DEFAULT");
        foreach (var clip in creativeApp.Def.sfxList)
            AddSearchResult(() => { creativeApp.SetSfxOverride(fx, clip); }, clip.name);
    }


    void InitAbTest()
    {
        // Keeps the info text in step with cohort changes raised by the app controller.
        app.onCohortChanged.AddListener(UpdateInfo);
    }

    void onEditSectionName(string seachStr)
    {

    }

    public void SearchSection()
    {
        // Candidates are the core sections plus, when available, the creative ones; the Concat
        // result is turned back into a List so FindAll can run on it.
        var all = app.coreGame.coreDef.GetAllSections();
        if (creativeApp.Available)
            all = all.Concat(creativeApp.Def.creativesSection.Select(sp => sp.element)).ToList();

        ClearSearchResult();
        searchResultMenu.Show();
        var searchStr = sectionInput.text.ToLower();
        // Empty input lists every section; otherwise this is a case-insensitive substring match,
        // so "bo" keeps both "Boss_2" and "BONUS".
        var list = string.IsNullOrEmpty(searchStr) ? all : all.FindAll(s => s.name.IndexOf(searchStr, StringComparison.OrdinalIgnoreCase) >= 0);
        foreach (var s in list)
        {
            AddSearchResult(() => { app.coreGame.TestSection(s); }, s.name);
        }
    }

    void Start()
    {
        UpdateInfo();
    }
    public void UpdateInfo()
    {
        // Provider and tracking status are read only inside the AR-on branch of the conditional,
        // so they are never queried while AR is off.
        infos.text = "Version : " + VersionUtils.GetVersionData().GetFullDebugVersion() 
            + "\n " + "A/B Cohort : " + DalmevanSauce.GetPlayerCohort()
            + "\n " + "AR : " + (app.arDirector.IsArOn ? "on" + " - Provider : " + app.arDirector.controller.GetProvider().ToString() + " Tracking status " + app.arDirector.controller.GetPlaneTrackingStatus().ToString() : "off");
    }

    void onEditBgColor(string hex) 
    {
        Color col;
        // Unparsable text is ignored and the previous colour stays; the camera and swatch change
        // together only after a successful parse.
        if (ColorUtility.TryParseHtmlString(hex, out col))
        {
            camera.backgroundColor = col;
            bgColorImg.color = col;
        }
    }

    public void ToggleUi(bool on)
    {
        uiObject.gameObject.SetActive(on);
    }
    public void ToggleUiProgression(bool on)
    {
        uiProgressionBar.gameObject.SetActive(on);
    }

    public void ToggleCanon(bool on)
    {
        canon.gameObject.SetActive(on);
    }

    public void ToggleForceFireMode(bool on)
    {
        app.coreGame.ForceFireMode = on;
    }

    public void ToggleCanonCharge(bool on)
    {
        // The current canon is looked up at call time, so this acts on whichever canon is active
        // then.
        app.coreGame.CurrentCanon.SetCharging(on);
    }

    public void ToggleChest(bool on)
    {
        // Applies the same state to every chest in the array.
        foreach (var ch in chests) ch.SetActive(on);
    }

    public void ToggleuiPopping(bool on)
    {
        uiPopping.gameObject.SetActive(on);
    }
    public void ToggleuiBallCount(bool on)
    {
        uiBallCount.gameObject.SetActive(on);
    }

    public void ToggleFingerTracking(bool on)
    {
        fingerTrackingObject.gameObject.SetActive(on);
    }

    public void ToggleToggleVisible(bool on)
    {
        // The flag is inverted: showing the toggle clears forceUnlockHideToggle, and hiding it
        // sets the flag.
        debugToggle.forceUnlockHideToggle = !on;
    }

    public void ToggleCheatInfinite(bool on)
    {
        app.coreGame.CheatInfiniteBalls = on;
    }

    public void ToggleHideBg(bool on)
    {
        // Showing the background adds the BG layer bit to the culling mask and clears to the
        // skybox. Hiding removes that bit and clears to the camera's solid colour. With BG on
        // layer 8, for example, the bit is 1 << 8 = 256.
        if (on == false)
        {
            camera.cullingMask |= 1 << LayerMask.NameToLayer("BG");
            camera.clearFlags = CameraClearFlags.Skybox ;
        }
        else
        {
            camera.cullingMask &= ~(1 << LayerMask.NameToLayer("BG"));
            camera.clearFlags = CameraClearFlags.Color;
        }
    }

    public void OpenMenu(GameObject menu)
    {
        // The given object must carry a UIMenu, because GetComponent returns null otherwise and
        // Show would then throw.
        menu.GetComponent<UIMenu>().Show();
    }
}
