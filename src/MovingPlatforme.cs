/*
 * Drives a platform once Activate has been called. Its position ping-pongs between the start point
 * and start plus moveDelta, taking moveDuration seconds each way and shaped by moveCurve. It also
 * spins about its own Y axis at rotationSpeed degrees per second. Motion goes through a Rigidbody
 * when one is found, otherwise through the transform in local or world space. A duration or speed
 * of zero or less turns that motion off.
 */
using UnityEngine;

public class MovingPlatforme : MonoBehaviour
{
    [SerializeField]
    private bool autoFindBody = true;

    [SerializeField]
    private Vector3 moveDelta;

    [SerializeField]
    private AnimationCurve moveCurve;

    [SerializeField]
    private float moveDuration;

    [SerializeField]
    private float rotationSpeed;

    [SerializeField]
    private bool local;

    private Vector3 p1;
    private Vector3 p2;

    private float startTime;

    private Rigidbody bodyToMove;

    public bool Started { get; private set; }

    private void Awake()
    {
        Started = false;
    }

    public void Activate()
    {
        Started = true;

        // With autoFindBody off, bodyToMove is never assigned, so the transform is moved instead.
        if (autoFindBody)
        {
            var platform = GetComponentInChildren<Platform>();
            if (platform != null)
            {
                bodyToMove = platform.GetComponent<Rigidbody>();
            }
            else
            {
                bodyToMove = GetComponent<Rigidbody>();
            }
        }

        startTime = Time.time;
        if (bodyToMove == null)
        {
            if (local)
            {
                p1 = transform.localPosition;
            }
            else
            {
                p1 = transform.position;
            }
        }
        else
        {
            // With a Rigidbody, the start point is its world position even when local is set.
            p1 = bodyToMove.transform.position;
        }
        p2 = p1 + moveDelta;
    }

    private void FixedUpdate()
    {
        if (!Started)
            return;

        if (moveDuration > 0f)
        {
            // Example: with moveDuration 2 and 3 s elapsed, PingPong(3, 2) = 1, giving alpha 0.5.
            // At 2 s alpha is 1 and the platform is at p2; at 4 s it is back at p1.
            float alpha = Mathf.PingPong(Time.time - startTime, moveDuration) / moveDuration;
            var curPos = Vector3.Lerp(p1, p2, moveCurve.Evaluate(alpha));

            if (bodyToMove)
                bodyToMove.MovePosition(curPos);
            else if (local)
                transform.localPosition = curPos;
            else
                transform.position = curPos;
        }

        if (rotationSpeed > 0f)
        {
            Quaternion currRot = bodyToMove ? bodyToMove.rotation : local ? transform.localRotation : transform.rotation;
            Quaternion deltaRot = Quaternion.Euler(0f, rotationSpeed * Time.deltaTime, 0f);
            // Multiplying on the right applies the step about the object's own up axis.
            // Time.deltaTime inside FixedUpdate is the fixed step, so each call turns by
            // rotationSpeed times that step.
            Quaternion newRot = currRot * deltaRot;

            if (bodyToMove)
                bodyToMove.MoveRotation(newRot);
            else if (local)
                transform.localRotation = newRot;
            else
                transform.rotation = newRot;
        }
    }
}
