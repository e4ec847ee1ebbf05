/*
 * Skins screen that holds child sub-panels, shows one at a time, and remembers the last one opened
 * so that reopening the screen returns to it.
 */
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class UISkinsSelection : UIMenu
{
	UISkinsSubPanelBase[] allPanels;

	UISkinsSubPanelBase lastPanel;

	#region Inspector

	[ContextMenu("Awake")]
	void Awake ()
	{
		// Without includeInactive, only panels on active children are found, and at least one is
		// needed for allPanels[0].
		allPanels = GetComponentsInChildren<UISkinsSubPanelBase>();
		
		foreach (var panel in allPanels)
			panel.Setup(appController);
		
		lastPanel = allPanels[0];
	}

	#endregion
	
	public override void Show()
	{
		base.Show();
		OpenPanel(lastPanel);
		DalmevanSauce.HideCrossPromo();
	}

	public void OpenPanel (UISkinsSubPanelBase panel)
	{
		foreach (var p in allPanels)
		{
			p.gameObject.SetActive(false);

			// Every panel is deactivated, but the target skips OnHide so its tab state isn't reset
			// just before OnShow.
			if (p != panel)
				p.OnHide();
		}
		panel.gameObject.SetActive(true);
		panel.Refresh(appController);
		panel.OnShow();
		lastPanel = panel;
	}
	
	public void PlayInsertVideo()
	{
		AdsManagerInfo.Instance.AddInsertScreenAds(() =>
		{
			
		});
	}
}
