/*
 * Singleton that lets callers swap the sound clip of an FX when the meta definition has a creative
 * app definition. It then plays FX with the swap applied. Overrides are keyed by the FX asset
 * itself.
 */
using System.Collections.Generic;
using OHM.UnityToolkit;
using UnityEngine;

public class CreativeAppController : UniqueInstance<CreativeAppController>
{
	[SerializeField] private AppController app;

	public bool Available => app.metaDef.creativeAppDef != null;
	public CreativeAppDef Def => app.metaDef.creativeAppDef;

	Dictionary<FX, AudioClip> sfxOverrides = new Dictionary<FX, AudioClip>();

	/// <summary>
	/// A null clip removes the override; any other clip replaces the one already stored for that
	/// FX.
	/// </summary>
	public void SetSfxOverride(FX fx, AudioClip clip)
	{
		if(clip == null)
		{
			sfxOverrides.Remove(fx);
			return;
		}
		sfxOverrides[fx] = clip;
	}

	/// <summary>
	/// With an override, the FX is cloned and the clone's clip is replaced, so the shared FX asset
	/// keeps its own clip. The clone is played and then destroyed. Overrides stay stored but are
	/// ignored while Available is false.
	/// </summary>
	public void TryPlayReplacedFx(FX fx, Transform spawnerObj = null, Transform otherParent = null)
	{
		if (fx == null) { return; }

		if(Available && fx.soundFx != null && sfxOverrides.TryGetValue(fx, out var overrideClip))
		{
			var fxInstance = Instantiate(fx);
			fxInstance.soundFx.clip = overrideClip;
			FX.TryPlayInstance(fxInstance, spawnerObj, otherParent);
			Destroy(fxInstance.gameObject);
			return;
        }
        FX.TryPlayInstance(fx, spawnerObj, otherParent);
	}
}
