/*
 * Shows the currency counter. Start subscribes to currency and cohort changes, and a cohort change
 * resets the counter to zero before retargeting it. Each update shows the container only while the
 * currencies feature is active.
 */
using UnityEngine;

using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;

public class UIHud : MonoBehaviour
{
    [SerializeField] AppController app;

    [SerializeField] UIIncrementableCounter currencies;
    [SerializeField] GameObject currencyCont;

    void Start()
    {
        app.onCurrenciesChanged.AddListener(UpdateCurrency);

        app.onCohortChanged.AddListener(InitCurrency);

        InitCurrency();
    }

    void InitCurrency()
    {
        if (currencies != null)
        {
            currencies.Init(0);
        }
        UpdateCurrency();
    }

    void UpdateCurrency()
    {
        if (currencies != null)
        {
            currencyCont.SetActive(UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_CURRENCIES, true));
            currencies.SetTargetValue(this.app.GetCurrencies());
        }
    }
}
