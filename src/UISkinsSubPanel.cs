/*
 * Generic tab of the skins screen. It builds one slot per available skin from a prefab and
 * refreshes those slots to count unlocked ones for a localized label. It sends slot clicks either
 * to the subclass's selection or to the locked-skin popup. Setup must run first, because it stores
 * the app used by every other member. Slots are rebuilt when the cohort changes and refreshed when
 * the skin changes.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.UI;
using UnityEngine;

public abstract class UISkinsSubPanel<SkinDefType, SlotType> : UISkinsSubPanelBase
	where SkinDefType : SkinBase
	where SlotType : UISkinSlot<SkinDefType>
{
	#region Inspector
	
	[SerializeField] private SlotType slotPrefab = null;
	[SerializeField] private Transform cont = null;
	[SerializeField] private UILockedSkin lockedSkinPopup = null;

	[Space]
	[SerializeField] private GameObject buttonNotif = null;
	[SerializeField] private Animator buttonAnim = null;
	[SerializeField] private TextWrapper countText = null;
	[SerializeField] private string countLocKey = null;
	[SerializeField] private bool addRandomSlot = false;
	[SerializeField] private int addEmptySlots;

	#endregion
	
	#region Protected variables
	
	protected AppController app;
	protected List<SlotType> slots;

	#endregion
	
	#region Abstract members
	
	protected abstract List<SkinDefType> GetSkinList(AppController app);
	
	protected abstract void OnSelectSkin(SkinDefType skin);
	
	#endregion
	
	public override void Setup (AppController app)
	{
		this.app = app;

		InitSlots();
		
		// The whole slot list is rebuilt because a new cohort can change which skins are
		// available.
		app.onCohortChanged.AddListener(InitSlots);
		app.onSkinChanged.AddListener(() =>
		{
			Refresh(app);
		});
	}

	void InitSlots ()
	{
		// Destroy takes effect at the end of the frame, so the old children still exist while the
		// new ones are added.
		foreach (Transform tr in cont)
			Destroy(tr.gameObject);

		var list = GetSkinList(app);
		slots = new List<SlotType>();
		
		if (addRandomSlot)
		{
			// default is null for the definition type, which gives the slot with no skin.
			CreateSlot(default);
		}
		
		foreach (var skinDef in list)
		{
			if (!app.IsSkinAvailable(skinDef))
				continue;
			CreateSlot(skinDef);
		}

		// These bare RectTransform children pad the layout with blank cells and are not added to
		// slots.
		for (var i = 0; i < addEmptySlots; ++i)
		{
			var go = new GameObject();
			go.AddComponent<RectTransform>();
			go.transform.SetParent(cont);
		}
	}

	void CreateSlot (SkinDefType skinDef)
	{
		SlotType slot = PoolsManager.InstantiatePrefab<SlotType>(slotPrefab, cont);
		slot.gameObject.SetActive(true);
		slot.Setup(app, skinDef, OnSlotClick);
		
		slots.Add(slot);
	}
	
	public override void Refresh (AppController app)
	{
		var numUnlocked = 0;
		var numSlots = 0;
		
		foreach (var slot in slots)
		{
			if (slot.Refresh(app))
				numUnlocked += 1;
			// numSlots includes the no-skin slot, which never counts as unlocked, e.g. that slot
			// plus 4 skins with 2 unlocked gives 2 and 5.
			numSlots += 1;
		}
		
		buttonNotif.SetActive(HasNotif(app));

		try
		{
			// The localized string takes {0} as the unlocked count and {1} as the slot count. A
			// bad format is logged rather than thrown, so Refresh still returns normally.
			countText.text = string.Format(UniqueInstance<OHM.UnityToolkit.Localization.LocalizationManager>.Instance.Localize(countLocKey),
				numUnlocked,
				numSlots);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	public override void OnShow ()
	{
		buttonAnim.SetBool("On", true);
	}
	
	public override void OnHide ()
	{
		buttonNotif.SetActive(HasNotif(app));
		buttonAnim.SetBool("On", false);
	}

	protected void OnSlotClick (SkinDefType skin)
	{
		if (app.IsSkinUnlocked(skin))
		{
			OnSelectSkin(skin);
		}
		else
		{
			lockedSkinPopup.ShowSkin(skin);
		}
	}
}
