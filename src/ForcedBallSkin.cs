/*
 * Named ball colour and texture, kept as serializable data.
 */
using UnityEngine;

[System.Serializable]
public class ForcedBallSkin {
	public string name;
	public Color ballsColor;
	public Texture ballsTexture;
}
