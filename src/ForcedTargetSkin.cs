/*
 * Named target skin: colour gradient, texture and emission texture.
 */
using UnityEngine;

[System.Serializable]
public class ForcedTargetSkin {
	public string name;
	public Gradient colorGradient;
	public Texture texture;
	public Texture emissionTexture;
}
