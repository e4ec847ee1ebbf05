/*
 * Generic slot for one skin that shows the skin's thumbnail and drives animator flags, a progress
 * gauge and a "new" badge. Setup binds the definition and click handler. Refresh can then run any
 * number of times and reports whether the slot counts as unlocked. Subclasses decide what counts
 * as new or current.
 */
using System;
using TORVEVIK.Network;
using OHM.UnityToolkit.Pooling;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public abstract class UISkinSlot<SkinDefType> : UISkinSlotBase
	where SkinDefType : SkinBase
{
	#region Inspector

	[SerializeField]
	private Image[] thumbnails = null;
	[SerializeField]
	private Animator animator = null;
	[SerializeField]
	private RectTransform gauge = null;
	[SerializeField]
	private GameObject notif = null;

	#endregion
	
	#region Public variables
	
	[HideInInspector]
	public SkinDefType skinDef;

	#endregion
	
	#region Protected variables
	
	protected abstract bool IsNew (AppController app);
	protected abstract bool IsCurrent (AppController app);

	#endregion
	
	public void Setup (AppController app, SkinDefType def, Action<SkinDefType> onClick)
	{
		skinDef = def;
		
		if (skinDef != null)
		{
			foreach (var th in thumbnails)
				th.sprite = def.thumbnail;
		}
		
		var button = GetComponent<Button>();
		if (button != null)
			button.onClick.AddListener(() => onClick(skinDef));
	}
	
	public bool Refresh (AppController app)
	{
		// A slot with no definition is shown as unlocked with no badge. It returns false, so it
		// never counts toward the unlocked total.
		if (skinDef == null)
		{
			animator.SetBool("Current", IsCurrent(app));
			animator.SetBool("Unlocked", true);
			notif.SetActive(false);
			
			return false;
		}
		else
		{
			var unlocked = app.IsSkinUnlocked(skinDef);
			
			animator.SetBool("Unlocked", unlocked);
			
			if (!unlocked)
			{
				app.GetSkinUnlockCompletionData(skinDef, out var numer, out var denom);
				// e.g. numer 2 and denom 5 give 0.4, which puts the gauge's top anchor at 40% of
				// the slot height.
				var progress = (float) numer / denom;
				
				gauge.anchorMax = new Vector2(1f, progress);
				notif.SetActive(false);
				
				return false;
			}
			else
			{
				animator.SetBool("Current", IsCurrent(app));
				notif.SetActive(IsNew(app));
				
				return true;
			}
		}
	}
}
