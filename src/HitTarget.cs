/*
 * A target that counts hits and then breaks, or shrinks and is destroyed, and fires onDeath when
 * it does. Awake makes the body kinematic and records its mass. Setup resets the hit count,
 * material and mass. Activate lets the body move. Setup must run before any hit on a target with a
 * body, because UpdateMass reads the CoreDef it stores. Breakable targets show copies of their
 * broken pieces on each hit and the pieces themselves on the last hit. Other targets die only by
 * touching a FallZone or by going out of range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Bezier;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HitTarget : MonoBehaviour {
	[SerializeField]
	public int hitCount = 1;
	[SerializeField]
	private bool canMove = true;
	[SerializeField]
	private Rigidbody body;
	[SerializeField]
	private MeshRenderer renderer;
	[SerializeField]
	private float hitMinMag = 1f;
	[SerializeField]
	private bool breakable;
	[SerializeField]
	private FX hitFx;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	[Space]
	private bool keepMaterial;
	
	[HideInInspector]
	public UnityEvent onDeath;
	
	public bool Active { get; private set; }
	public bool Dead { get; private set; }
	public int RemainingHitCount { get; private set; }
	
	private CoreDef coreDef;
	
	private BrokenElem[] elems;
	
	private Vector3 lastVelocity;

	private float baseMass;
	
	public void Awake () {
		Active = false;
		Dead = false;
			
		if (breakable) {
			elems = GetComponentsInChildren<BrokenElem>(true);		
			foreach (BrokenElem elem in elems) elem.OnStart();				
		}
		
		if (body) {
			baseMass = body.mass;
			body.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Sets both values, so the override holds even if Setup later copies hitCount back into
	/// RemainingHitCount.
	/// </summary>
	public void OverrideHitCount (int newHitCount) {
		hitCount = newHitCount;
		RemainingHitCount = newHitCount;
	}
	
	public void Setup (CoreDef def) {	
		coreDef = def;
		RemainingHitCount = hitCount;
		UpdateMaterial();
		UpdateMass();
	}

	public void Activate () {
		Active = true;
		if (body) {
			if (canMove) {
				body.isKinematic = false;
			}
			body.Sleep();
		}
	}

	/// <summary>
	/// Renderers marked with AmbianceSpecialColor keep their own material. Targets that are not
	/// breakable need a parent TargetsGroup, because their material is picked by height above it.
	/// </summary>
	protected virtual void UpdateMaterial () {	
		if (keepMaterial) return;
		
		TargetsGroup group = GetComponentInParent<TargetsGroup>();
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		foreach (Renderer rend in renderers) {
			if (!rend.GetComponent<AmbianceSpecialColor>()) {
				if (breakable) {
					rend.sharedMaterial = AmbianceController.Instance.GlassTargetsMat;					
				}      else {
					float yToGroup = transform.position.y - group.transform.position.y;
					rend.sharedMaterial = AmbianceController.Instance.GetTargetMat(yToGroup);
				}				
			}
		}
	}
	
	/// <summary>
	/// Runs from Setup and again after each hit that does not finish the target.
	/// </summary>
	private void UpdateMass () {
		if (body) {
			Vector3 s = transform.lossyScale;
			// Scales the mass the body woke with, so every call gives the same: modifier 0.5,
			// mass 2, scale 2 gives 8.
			body.mass = coreDef.targetsMassModifier * baseMass * s.x * s.y * s.z;
		}
	}

	/// <summary>
	/// Only active, living targets react, and touching a FallZone kills them without counting as a
	/// hit.
	/// </summary>
	private void OnTriggerEnter (Collider other) {			
		if (!Active)
			return;
		
		if (Dead)
			return;
		
		if (other.gameObject.GetComponent<FallZone>()) {
			Explode(false);
		}
	}

	/// <summary>
	/// Plays the hit effect for strong knocks from anything but a thrown object, whether or not the
	/// target is active or dead.
	/// </summary>
	private void OnCollisionEnter (Collision collision) {
		if (!collision.gameObject.GetComponent<ThrowedObject>()) {
			if (collision.relativeVelocity.magnitude > hitMinMag) {		
				CreativeAppController.Instance.TryPlayReplacedFx(hitFx, transform, transform.parent);
			}
		}
	}

	/// <summary>
	/// Returns false only when the target is already dead. With hitCount 3, a breakable target
	/// spawns pieces on hits 1 and 2 and breaks on hit 3. A target that is not breakable only
	/// counts down and stays alive at zero.
	/// </summary>
	public bool HandleHit (ThrowedObject from) {
		if (Dead)
			return false;
		
		RemainingHitCount--;
		if (RemainingHitCount <= 0) {			
			if (breakable) {
				Explode(true);
			}
		} else {
			if (breakable) {				
				Hit(false);
			}
			UpdateMass();
		}

		return true;
	}

	private void FixedUpdate () {
		if (body)
			lastVelocity = body.velocity;
		
		if (!Dead) {
			float sqrDist = transform.position.sqrMagnitude;
			// Comparing squared values avoids a square root. The NaN check catches a position that
			// physics has corrupted.
			if (sqrDist > Constants.projMaxDistSqr || float.IsNaN(sqrDist)) {
				Explode(false);
			}
		}
	}

	protected virtual void Explode (bool hit) {
		// Marking the target dead first makes later triggers, hits and range checks ignore it.
		Dead = true;
		onDeath.Invoke();
		
		if (breakable) {
			if (renderer != null) {
				renderer.enabled = false;
			}
			
			// Trigger colliders stay enabled, so only the solid shape is removed.
			foreach (Collider col in GetComponentsInChildren<Collider>()) {
				if (!col.isTrigger) {
					col.enabled = false;
				}
			}
			
			if (body)
				body.isKinematic = true;
			
			Hit(true);
		} else {
			StartCoroutine(ShrinkAndDestroy());
		}
	}

	/// <summary>
	/// A hit that is not final clones each piece under the same parent and keeps the originals
	/// unused for later hits. The final hit activates the originals themselves.
	/// </summary>
	private void Hit (bool final) {
		if (elems != null) {
			foreach (BrokenElem elem in elems) {
				BrokenElem broken = elem;
				 if (!final) {
					broken = Instantiate(elem, elem.transform.parent, true);
				}
				broken.transform.localScale = elem.transform.localScale;
				broken.transform.localRotation = elem.transform.localRotation;
				broken.Activate();				
			}
		}

		if (animator) {
			animator.SetTrigger("Hit");
		}
		
		CreativeAppController.Instance.TryPlayReplacedFx(hitFx, transform, transform.parent);
	}

	/// <summary>
	/// The scale falls linearly from 1 over two seconds, whatever the starting scale; with 1 second
	/// left, the scale is 0.5.
	/// </summary>
	private IEnumerator ShrinkAndDestroy () {
		float shrinkDuration = 2f;		
		float timeLeft = shrinkDuration;
        while (timeLeft > 0f) {
            float scale = timeLeft / shrinkDuration;
		    transform.localScale = new Vector3(scale, scale, scale);
            yield return new WaitForEndOfFrame();

            timeLeft -= Time.deltaTime;
        }

	    Destroy(gameObject);
	    yield return null;
	}
}
