using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Image drawn only where the stencil differs, i.e. outside the mask.
/// </summary>
public class InvertedMaskImage : Image {
	public override Material materialForRendering {
		get {
			// Copied from the base material each time, so the mask's stencil and later material
			// changes show.
			mat = new Material(base.materialForRendering);
			mat.SetInt("_StencilComp", (int) CompareFunction.NotEqual);
			return mat;
		}
	}

	private Material mat;
		
	protected override void Awake () {
		base.Awake();
		// Works on a copy so the shared material keeps its stencil settings.
		mat = new Material(base.materialForRendering);
		mat.SetInt("_StencilComp", (int) CompareFunction.NotEqual);
	}
}
