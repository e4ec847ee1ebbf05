/*
 * Turns the left mouse button into aiming and throwing. A press that is not on blocking UI aims
 * and throws once, then holding it keeps aiming along the pointer ray.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Bezier;

public class InputController : MonoBehaviour {
	[SerializeField]
	private CoreController core;
				
	/// <summary>
	/// Stays false for a drag that began on blocking UI, so that drag never aims.
	/// </summary>
	private bool downValid;
	
	private void Update () {
		if (Input.GetMouseButtonDown(0) && !UIUtils.IsInputBlocked(Input.mousePosition)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);			
			core.Aim(ray.direction);
			core.Throw(ray.direction);
			downValid = true;			
		}
		else if (Input.GetMouseButton(0) && downValid) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			core.Aim(ray.direction);
		}
		else if (Input.GetMouseButtonUp(0)) {
			downValid = false;
		}
	}
}
