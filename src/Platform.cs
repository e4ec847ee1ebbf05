using UnityEngine;

/// <summary>
/// Marks which child MovingPlatforme should drive by its Rigidbody.
/// </summary>
public class Platform : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
