/*
 * Fills a menu describing how to unlock a locked skin. ShowSkin stores the skin and sets its
 * thumbnail, a localized achievement caption and a progress ratio. It also toggles the achievement
 * and purchase sections, then calls Show. Purchase acts on the stored skin, so it does nothing
 * before ShowSkin has run, and it hides the menu only when the purchase call returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.UI;

public class UILockedSkin : UIMenu
{
	/// <summary>
	/// Inspector-filled pair linking an achievement condition type to the localization key of its
	/// description.
	/// </summary>
	[Serializable]
	public class DescriptionByAchievementType {
		public CTAchievementType type;
		public string locKey;
	}

	[SerializeField]
	private Image thumb;
	[SerializeField]
	private TextWrapper caption;
	[SerializeField]
	private TextWrapper ratio;

	[SerializeField]
	private List<DescriptionByAchievementType> descByType;

	[SerializeField]
	private GameObject achievementCont;

	[SerializeField]
	private GameObject purchaseCont;
	[SerializeField]
	private UIIncrementableCounter purchaseCost;

	private SkinBase currentSkin;

	public void ShowSkin(SkinBase skin) {
		currentSkin = skin;

		thumb.sprite = skin.thumbnail;

		int cur, total;

		appController.GetSkinUnlockCompletionData(skin, out cur, out total);

		string descLoc = GetDescription(skin);
		if (descLoc != null) {
			try {
				// The localized text is a format string with total as {0}. A malformed string logs
				// the exception and leaves the previous caption.
				caption.text = string.Format(descLoc, total);
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		// For example, cur 3 and total 10 display "3/10".
		ratio.text = string.Format ("{0}/{1}", cur, total);

		achievementCont.SetActive (!String.IsNullOrEmpty(skin.unlockAchievementId));

		// The purchase section needs both a positive cost and the skins-purchase feature; the
		// counter is set straight to the cost.
		if (skin.purchaseCost > 0 && UniqueInstance<FeaturesController>.Instance.IsFeatureActive(FeaturesController.FEAT_SKINS_PURCHASE, true)) {
			purchaseCont.SetActive (true);
			purchaseCost.Init (skin.purchaseCost);
		} else {
			purchaseCont.SetActive (false);
		}

		Show();
	}

	public void Purchase() {
		if (currentSkin != null && appController.PurchaseSkin(currentSkin)) {
			Hide ();
		}
	}

	private string GetDescription(SkinBase skin) {
		CTAchievementDef acDef = appController.achievementsController.GetAchievementDef(skin.unlockAchievementId);
		if (acDef == null) {
			return null;
		}

		// The first entry with a matching condition type wins. With no match, null comes back and
		// the caption keeps its old text.
		var descInst = descByType.Find (d => d.type == acDef.conditionType);

		if (descInst == null) {
			return null;
		}

		return LocalizationManager.Instance.Localize(descInst.locKey);
	}
}
