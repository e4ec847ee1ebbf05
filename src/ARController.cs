/*
 * Runs a Vuforia ground-plane AR session around the core camera. Setup must run before InitAR or
 * StopAr, because both use the stored core controller. InitAR puts the AR background and plane
 * indicator on the "AR" layer, stops the core camera clearing, and hit-tests the screen centre.
 * Hit tests reach the plane finder only between InitAR and the first OnContentPlaced, which turns
 * on camera following; StopAr restores the skybox and resets both flags.
 */
using UnityEngine;
using Vuforia;

using OHM.UnityToolkit;

public class ARController : MonoBehaviour, ITrackableEventHandler
{
    [SerializeField]
    Camera arCam;
    [SerializeField]
    ContentPositioningBehaviour contentPos;
    [SerializeField]
    PlaneFinderBehaviour planeFinder;
    [SerializeField]
    ARCamFollower camFollower;
    [SerializeField]
    AnchorBehaviour anchor;
    [SerializeField]
    AmbianceDef arAmbiance;

    public bool Placed { get; private set; } = false;

    private bool started = false;
    private CoreController core;


    private GameObject _emulatorGroundPlane;
    /// <summary>
    /// Looks up the emulator plane by name and caches it. While none is found, the lookup repeats
    /// on every access, so callers null-check the result.
    /// </summary>
    private GameObject EmulatorGroundPlane
    {
        get
        {
            if (_emulatorGroundPlane == null)
            {
                _emulatorGroundPlane = GameObject.Find("Emulator Ground Plane");
            }
            return _emulatorGroundPlane;
        }
    }

    public bool IsTracking
    {
        get
        {
            // Relies on the status enum's ordering, so LIMITED and any higher status count as
            // tracking.
            return anchor.CurrentStatus >= TrackableBehaviour.Status.LIMITED;
        }
    }

    public FusionProviderType GetProvider()
    {
        return VuforiaRuntimeUtilities.GetActiveFusionProvider();
    }

    public TrackableBehaviour.Status GetPlaneTrackingStatus()
    {
        return anchor.CurrentStatus;
    }

    int arLayer;
    private void Awake()
    {
        arLayer = LayerMask.NameToLayer("AR");

        // Following stays off until content has been placed.
        camFollower.enabled = false;

        anchor.RegisterTrackableEventHandler(this);
    }


    public void Setup(CoreController core, Transform followingCamTransform, Camera followingCam) {
        this.core = core;
        camFollower.Setup(followingCamTransform, followingCam);
    }

    [ContextMenu("INIT")]
    public void InitAR() {
        var arBackground = arCam.GetComponentInChildren<BackgroundPlaneBehaviour>();
        if (arBackground)
        {
            arBackground.gameObject.layer = arLayer;
        }

        if (planeFinder.PlaneIndicator != null)
        {
            planeFinder.PlaneIndicator.layer = arLayer;

            foreach (Transform child in planeFinder.PlaneIndicator.transform)
            {
                child.gameObject.layer = arLayer;
            }
        }

        // The core camera stops clearing, which leaves earlier rendering in place; StopAr sets it
        // back to the skybox.
        core.cam.clearFlags = CameraClearFlags.Nothing;

        Placed = false;
        started = true;

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(true);
        }

        AmbianceController.Instance.SetAr(true);
        // Placed has just been reset and started set, so this centre-screen hit test passes to the
        // plane finder.
        HitTest(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
    }

    public void StopAr()
    {
        core.cam.clearFlags = CameraClearFlags.Skybox;

        Placed = false;
        started = false;
        camFollower.Stop();

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(false);
        }

        AmbianceController.Instance.SetAr(false);
    }

    public void HitTest(Vector2 hitPos)
	{
        if(started && !Placed)
		{
            planeFinder.PerformHitTest(hitPos);
            
		}
	}

    public void OnContentPlaced(GameObject go) {
        Placed=true;
        camFollower.enabled = true;

        if (EmulatorGroundPlane != null)
        {
            EmulatorGroundPlane.SetActive(false);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        
    }


}
