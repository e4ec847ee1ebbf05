/*
 * Moves a pickup between randomly chosen entries of positions. SmoothDamp eases a nominal position
 * toward the current target, capped by maxSpeed. A vertical sine bob is added on top, and the
 * pickup turns toward the target at no more than maxDegreRotationPerSec. A new target is drawn
 * whenever the bobbed position comes within targetReachMaxDist of the current one.
 */
using UnityEngine;

public class MovingPickup : MonoBehaviour
{
    [SerializeField]
    private float targetReachMaxDist;

    [SerializeField]
    private float maxSpeed;

    [SerializeField]
    private float smoothTime;

    [SerializeField]
    private float ySinusFreq;

    [SerializeField]
    private float ySinusAmple;

    [SerializeField]
    private float maxDegreRotationPerSec = 90f;

    [SerializeField]
    public Vector3[] positions;

    private Vector3 currentTarget;

    private Vector3 currentNominalPos;
    private Vector3 currentVelocity;

    void Start()
    {
        // Random.Range with ints excludes the upper bound, so the start is index 0 or 1 and the
        // array needs at least two entries.
        currentNominalPos = positions[Random.Range(0, 2)];
        transform.position = currentNominalPos;
        GetNextTarget();
    }

    void Update()
    {
        currentNominalPos = Vector3.SmoothDamp
            (currentNominalPos, currentTarget, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);

        Vector3 finalPos = currentNominalPos;
        finalPos.y += Mathf.Sin(Time.time * ySinusFreq) * ySinusAmple;
        transform.position = finalPos;

        // The distance is measured from the bobbed position, so when ySinusAmple exceeds
        // targetReachMaxDist the target only counts as reached while the sine offset is small.
        if ((transform.position - currentTarget).magnitude < targetReachMaxDist)
        {
            GetNextTarget();
        }

        var realTargetRot = Quaternion.LookRotation(currentTarget - transform.position, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, realTargetRot, maxDegreRotationPerSec * Time.deltaTime);
    }

    private void GetNextTarget()
    {
        // Any entry can be drawn, including the target just reached; it then passes the reach test
        // again and is redrawn next frame.
        currentTarget = positions[Random.Range(0, positions.Length)];
    }
}
