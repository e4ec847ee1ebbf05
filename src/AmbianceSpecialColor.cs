/*
 * At Start, binds this renderer to the controller's special material with the matching id; when
 * the id is unknown it logs an error and keeps its own material.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceSpecialColor : MonoBehaviour
{
	[SerializeField] string id;

	// Use this for initialization
	void Start ()
    {
        Renderer renderer = GetComponent<Renderer>();
		if(renderer == null)
		{
			return;
		}

		Material m = UniqueInstance<AmbianceController>.Instance.GetSpecialMat(id);

		if(m == null)
		{
			Debug.LogErrorFormat("AmbianceSpecialColor failed to find special material id {0}", id );
			return;
		}
        renderer.sharedMaterial = m;
	}
}
