/*
 * At Start, assigns the controller's shared ground material to this object's renderer, if it has
 * one.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceGround : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Renderer renderer = GetComponent<Renderer>();
		if (renderer != null)
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.GroundMat;
        }
	}
}
