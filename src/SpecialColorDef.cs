/*
 * Serializable pairing of a string id with a color and a texture.
 */
using UnityEngine;

[System.Serializable]
public class SpecialColorDef
{
    public string id;

    public Color color;

    public Texture texture;
}
