/*
 * Shows or hides the fire-mode effect through an "On" animator flag and particle emission. Awake
 * starts it hidden.
 */
using UnityEngine;

public class FireMode : MonoBehaviour {
	private Animator animator;
	private ParticleSystem[] particles;

	public void Awake () {
		animator = GetComponent<Animator>();
		particles = GetComponentsInChildren<ParticleSystem>();
		SetOn(false);
	}

	public void SetOn (bool on) {
		if (animator != null) {
			animator.SetBool("On", on);
		}			
			
		// Turning emission off stops new particles only; particles already spawned play out.
		foreach (ParticleSystem ps in particles) {			
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = on;
		}		
	}
}
