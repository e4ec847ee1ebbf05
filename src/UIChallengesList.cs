/*
 * Menu that shows challenge groups as tab buttons and the selected group's challenges as slots.
 * Start builds one button per group and selects the first group. Selecting a group marks it seen,
 * rebuilds its slots, counter and lock display, and refreshes every button's badge. A challenge
 * success refreshes the slots, and a level change rebuilds the current group.
 */
using UnityEngine;
using System.Collections.Generic;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.Localization;
using Vexe.DevTools;

public class UIChallengesList : UIMenu
{
    [SerializeField]
    private UIChallengeSlot slotPrefab;
    [SerializeField]
    private Transform cont;

    [SerializeField]
    private UIChallengeGroupBtn groupBtnPrefab;
    [SerializeField]
    private Transform groupBtnCont;

    [SerializeField]
    private TextWrapper title;
    [SerializeField]
    private TextWrapper count;
    [SerializeField]
    private GameObject lockedCont;
    [SerializeField]
    private UIIncrementableCounter lockLvl;

    private List<UIChallengeSlot> slots = new List<UIChallengeSlot>();
    private List<UIChallengeGroupBtn> groupSlots = new List<UIChallengeGroupBtn>();

    private int currentGroupIdx;

    public void Start()
    {
        appController.coreGame.onChallengeSucceed.AddListener(cd =>
        {
            RefreshAllSlots();
        });

        appController.onLevelChanged.AddListener(OnLevelChanged);

        // Clears any buttons already in the container before it builds one button per group.
        foreach (Transform item in groupBtnCont)
            GameObject.Destroy(item.gameObject);

        foreach (var challengeGroupDef in appController.metaDef.challengeGroups)
        {
            CreateGroupeSlot(challengeGroupDef);
        }

        // Because this reads the first group, the group list must not be empty.
        SelectGroupIndex(0);
    }

    void OnLevelChanged()
    {
        SelectGroupIndex(currentGroupIdx);
        RefreshAllGroupSlots();
    }

    public override void Show()
    {
        base.Show();
        SelectGroupIndex(currentGroupIdx);
        RefreshAllGroupSlots();
        DalmevanSauce.HideCrossPromo();
    }

    public void NextGroup(int delta)
    {
        // Adding the count keeps the index non-negative: with 3 groups at index 0, a delta of -1
        // gives (0 - 1 + 3) % 3 = 2.
        SelectGroupIndex((currentGroupIdx + delta + appController.metaDef.challengeGroups.Count) % appController.metaDef.challengeGroups.Count);
    }

    void SelectGroupIndex(int index)
    {
        currentGroupIdx = index;
        var def = appController.metaDef.challengeGroups[currentGroupIdx];
        // The group is marked seen before RefreshAllGroupSlots runs, so its badge turns off in the
        // same pass.
        appController.SetChallengeGroupSeen(def);
        CreateGroup(def);
        RefreshAllGroupSlots();
    }

    public void CreateGroup(ChallengesListDef challenges)
    {
        // The old slot objects are destroyed and the list is cleared, so only the new group's
        // slots get refreshed later.
        foreach (Transform item in cont)
            GameObject.Destroy(item.gameObject);
        slots.Clear();

        title.text = LocalizationManager.Instance.Localize(challenges.title);

        var count = 0;
        var countDone = 0;
        
        foreach (var challengeDef in challenges.challenges)
        {
            count++;
            if (appController.WasChallengeDone(challengeDef))
                countDone++;
            CreateSlot(challenges, challengeDef);
        }
        // Shows done over total, for example 2/5 when two of five challenges are done.
        this.count.text = string.Format("{0}/{1}", countDone, count);
        lockedCont.SetActive(!appController.IsChallengeListUnlocked(challenges));
        // The lock counter shows the list's minLevel plus one.
        lockLvl.Init(challenges.minLevel + 1);
    }

    private void CreateSlot(ChallengesListDef list, ChallengeDef challengeDef)
    {
        var slot = PoolsManager.InstantiatePrefab<UIChallengeSlot>(slotPrefab, cont);
        slot.gameObject.SetActive(true);
        slot.Setup(appController, list, challengeDef);
        slots.Add(slot);
    }

    public void RefreshAllSlots()
    {
        foreach (var slot in slots)
        {
            slot.Refresh(appController);
        }
    }

    private void CreateGroupeSlot(ChallengesListDef def)
    {
        var slot = PoolsManager.InstantiatePrefab<UIChallengeGroupBtn>(groupBtnPrefab, groupBtnCont);
        slot.gameObject.SetActive(true);
        // The index is found with IndexOf when the button is clicked, not when it is built.
        slot.Setup(def, () => SelectGroupIndex(appController.metaDef.challengeGroups.IndexOf(def)));
        groupSlots.Add(slot);
    }

    public void RefreshAllGroupSlots()
    {
        var selectedDef = appController.metaDef.challengeGroups[currentGroupIdx];
        foreach (var slot in groupSlots)
        {
            // A badge shows only for a group that is unlocked and not yet seen.
            slot.Refresh(selectedDef, !appController.WasChallengeGroupSeen(slot.def) && appController.IsChallengeListUnlocked(slot.def));
        }
    }
}
