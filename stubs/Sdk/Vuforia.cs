// Stand-in for the Vuforia AR SDK: an emulated ground plane (y = 0) where a hit test places the anchor content.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Vuforia {
	public interface ITrackableEventHandler {
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public abstract class TrackableBehaviour : MonoBehaviour {
		public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

		[SerializeField] Status currentStatus = Status.NO_POSE;
		List<ITrackableEventHandler> handlers;

		public Status CurrentStatus { get { return currentStatus; } }

		public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler) {
			if (handlers == null) handlers = new List<ITrackableEventHandler>();
			if (!handlers.Contains(trackableEventHandler)) handlers.Add(trackableEventHandler);
		}

		// Changes the status and notifies the registered handlers.
		internal void SetStatus(Status status) {
			var previous = currentStatus;
			if (previous == status) return;
			currentStatus = status;
			Debug.Log("[Vuforia] " + name + " " + previous + " -> " + status);
			if (handlers != null) foreach (var h in handlers.ToArray()) h.OnTrackableStateChanged(previous, status);
		}
	}

	// The anchor the content hangs under: NO_POSE until content is placed, then TRACKED.
	public class AnchorBehaviour : TrackableBehaviour { }

	[Serializable] public class ContentPlacedEvent : UnityEvent<GameObject> { }

	public class ContentPositioningBehaviour : MonoBehaviour {
		public AnchorBehaviour AnchorStage;
		// Raised with the anchor's GameObject once content is placed (the scene wires ARController.OnContentPlaced).
		public ContentPlacedEvent OnContentPlaced = new ContentPlacedEvent();

		// Moves the anchor stage to the hit point, makes it TRACKED and raises OnContentPlaced.
		public void PositionContentAtPlaneAnchor(Vector3 hitPoint) {
			if (AnchorStage == null) { Debug.LogWarning("[Vuforia] no anchor stage to place"); return; }
			AnchorStage.transform.position = hitPoint;
			Debug.Log("[Vuforia] content placed at " + hitPoint);
			AnchorStage.SetStatus(TrackableBehaviour.Status.TRACKED);
			OnContentPlaced.Invoke(AnchorStage.gameObject);
		}
	}

	public class PlaneFinderBehaviour : MonoBehaviour {
		[SerializeField] Camera arCamera;                                   // else Camera.main
		[SerializeField] ContentPositioningBehaviour contentPositioning;    // else the one on this object, else the scene's
		[SerializeField] GameObject planeIndicator;

		public GameObject PlaneIndicator { get { return planeIndicator; } set { planeIndicator = value; } }

		// Casts a ray through the screen point onto the emulated ground plane (y = 0) and hands the
		// hit to the content positioning; a ray that misses the plane places nothing.
		public void PerformHitTest(Vector2 screenPosition) {
			var cam = arCamera != null ? arCamera : Camera.main;
			if (cam == null) { Debug.LogWarning("[Vuforia] hit test without a camera"); return; }
			Ray ray = cam.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0f));
			if (Mathf.Abs(ray.direction.y) < 1e-6f || (ray.origin.y > 0f) != (ray.direction.y < 0f)) {
				Debug.Log("[Vuforia] hit test at " + screenPosition + " found no plane");
				return;
			}
			Vector3 hit = ray.GetPoint(-ray.origin.y / ray.direction.y);
			var target = contentPositioning != null ? contentPositioning : GetComponent<ContentPositioningBehaviour>();
			if (target == null) target = FindObjectOfType<ContentPositioningBehaviour>();
			if (target != null) target.PositionContentAtPlaneAnchor(hit);
		}
	}

	public class BackgroundPlaneBehaviour : MonoBehaviour { }

	public class PlaneIndicator : MonoBehaviour { }

	public enum FusionProviderType { EMULATED_PLANE }

	public static class VuforiaRuntimeUtilities {
		public static FusionProviderType GetActiveFusionProvider() { return FusionProviderType.EMULATED_PLANE; }
	}
}
