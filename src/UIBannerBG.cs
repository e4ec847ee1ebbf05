/*
 * Shows one of two banner backgrounds to non-premium users and picks the tall-screen one when the
 * screen is taller than 16:9. The choice is made again each time the app reports an IAP update.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class UIBannerBG : MonoBehaviour
{
    static readonly float maxIphoneXRatio = 1.7777778f;
    [SerializeField]
    private RectTransform targetDefault;
    [SerializeField]
    private RectTransform targetIphoneX;
    [SerializeField]
    private AppController app;

    private float lastWidth;
    private float lastHeight;

    void Start()
    {
        app.onIapUpdated.AddListener(Refresh);
    }

    IEnumerator AutoRefresh()
    {
        yield return null;
    }

    void Refresh()
    {
        lastWidth = Screen.width;
        lastHeight = Screen.height;
        bool notPremium = !DalmevanSauce.IsPremium();
        targetDefault.gameObject.SetActive(notPremium && !IsPhoneX());
        targetIphoneX.gameObject.SetActive(notPremium && IsPhoneX());
    }

    bool IsPhoneX()
    {
        // Example: a 1125x2436 screen gives about 2.17, above the limit, while 1536x2048 gives
        // 1.33; Refresh stores the screen size before calling this.
        return lastHeight / lastWidth > maxIphoneXRatio;
    }
}
