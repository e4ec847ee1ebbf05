/*
 * At Start, gives this object's renderer the controller's shared canon material, skipping objects
 * that have no renderer.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceCanon : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        MeshRenderer renderer = GetComponent<MeshRenderer>();
		if (renderer != null)
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.CanonMat;
        }
	}
	
}
