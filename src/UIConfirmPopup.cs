/*
 * Yes/no popup menu: Show stores the two callbacks and opens the menu, and each button runs its
 * callback, if one is set, and then hides the popup.
 */
using Vexe.DevTools;
using OHM.UnityToolkit.UI;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class UIConfirmPopup : UIMenu
{
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;

    public UnityAction OnConfirmCallback;
    public UnityAction OnCancelCallback;

    void Awake()
    {
        confirmButton.onClick.AddListener(OnConfirm);
        cancelButton.onClick.AddListener(OnCancel);
    }

    public void Show(UnityAction confirm, UnityAction cancel)
    {
        OnConfirmCallback = confirm;
        OnCancelCallback = cancel;
        Show();
    }

    void OnConfirm()
    {
        if (OnConfirmCallback != null)
        {
            OnConfirmCallback();
        }
        Hide();
    }

    void OnCancel()
    {
        if (OnCancelCallback != null)
        {
            OnCancelCallback();
        }
        Hide();
    }

    public override bool OnBack()
    {
        // Back is handled like cancel: it runs the cancel callback, hides the popup and returns
        // true to the caller.
        OnCancel();
        return true;
    }
}
