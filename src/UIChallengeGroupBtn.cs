/*
 * Tab button for one challenge group. It keeps the group definition and runs the given action on
 * click. Refresh switches between its on and off look and shows or hides its notification badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;
using Vexe.DevTools;
using System;

public class UIChallengeGroupBtn : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject on;
    [SerializeField]
    private GameObject off;
    [SerializeField]
    private GameObject notif;

    public ChallengesListDef def;

    public void Setup(ChallengesListDef def, Action onClick)
    {
        this.def = def;
        button.onClick.AddListener(() => onClick());
    }

    public void Refresh(ChallengesListDef selectedDef, bool isNew)
    {
        // The selected look depends on an == comparison with the given definition.
        var isSelected = def == selectedDef;
        on.SetActive(isSelected);
        off.SetActive(!isSelected);

        notif.SetActive(isNew);
    }
}
