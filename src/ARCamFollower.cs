using UnityEngine;

/// <summary>
/// Drives a game camera from an AR camera's pose and projection, restoring the original state on
/// Stop.
/// </summary>
public class ARCamFollower : MonoBehaviour
{
    [SerializeField]
    private Camera arCam;
    public float cameraScale = 1;

    private Transform follower;
    private Camera followerCam;
    
    private Matrix4x4 originalProjMatrix;

    private Vector3 originialPos;
    private Quaternion originalRot;

    /// <summary>
    /// Records the follower's starting position, rotation and projection so Stop can restore them; must be
    /// called before Update runs.
    /// </summary>
    public void Setup(Transform followingCamTransform, Camera followingCam)
    {
        follower = followingCamTransform;
        followerCam = followingCam;
        
        originialPos = followingCamTransform.localPosition;
        originalRot = followingCamTransform.localRotation;
        originalProjMatrix = followingCam.projectionMatrix;
    }

    private void Update()
    {
        // The AR position is divided by cameraScale, so a scale of 2 moves the follower half as
        // far; a zero scale gives infinite coordinates.
        follower.transform.localPosition = 1 / cameraScale * arCam.transform.position;
        follower.transform.localRotation = arCam.transform.localRotation;

        followerCam.projectionMatrix = arCam.projectionMatrix;
    }

    /// <summary>
    /// The component disables itself so Update stops overwriting the camera.
    /// </summary>
    public void Stop()
    {
        follower.transform.localPosition = originialPos;
        follower.transform.localRotation = originalRot;
        enabled = false;

        followerCam.projectionMatrix = originalProjMatrix;
    }
}
