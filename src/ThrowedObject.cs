/*
 * Drives a thrown physics object: Throw gives it an instant velocity and a random spin, and when a
 * target accepts its hit it can keep flying or explode. Setup chooses the ball material variant,
 * whether it explodes and whether the extra trail shows.
 */
using UnityEngine;
using System;
using Vexe.DevTools;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.FSM;
using OHM.UnityToolkit.Localization;


public class ThrowedObject : MonoBehaviour {

	[SerializeField]
	public Rigidbody body;
	[SerializeField]
	private GameObject extraTrail;
	[SerializeField]
	private Vector3 anglularVeolcityMin;
	[SerializeField]
	private Vector3 anglularVeolcityMax;
	[SerializeField]
	private ExplosionDef explosionDef;
	[SerializeField]
	private FX hitFx;

	private bool explosing;

	void Awake() {
		
	}

	public void Setup(bool extra, bool explosing, bool fire) {
		var ambianceBallMat = GetComponentInChildren<AmbianceBallMat>();
		if (ambianceBallMat != null) {
			ambianceBallMat.extra = extra;
		}

		this.explosing = explosing;
		this.extraTrail.SetActive(fire);
	}

	public void Throw(Vector3 force) {
		// VelocityChange applies the vector as an immediate velocity change, ignoring the body's
		// mass.
		body.AddForce(force, ForceMode.VelocityChange);
		body.angularVelocity = new Vector3 (
			UnityEngine.Random.Range (anglularVeolcityMin.x, anglularVeolcityMax.x),
			UnityEngine.Random.Range (anglularVeolcityMin.y, anglularVeolcityMax.y),
			UnityEngine.Random.Range (anglularVeolcityMin.z, anglularVeolcityMax.z)
		);
	}

	Vector3 lastVelocity;

	void FixedUpdate() {
		lastVelocity = body.velocity;
	}

	void OnCollisionEnter(Collision collision) {
		var hitTarget = collision.gameObject.GetComponent<HitTarget>();
		if (hitTarget && hitTarget.HandleHit(this)) {
			
			if (hitTarget.Dead) {
				// Restoring the velocity saved in the last physics step lets the object carry on
				// through a target that this hit killed instead of bouncing off it.
				body.velocity = lastVelocity;
			}

			if (explosing) {
				explosionDef.ExplodeAt(this.transform.position, this.transform);
				Destroy(gameObject);
			}
		}
	}
}
