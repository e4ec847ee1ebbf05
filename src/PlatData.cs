using UnityEngine;

/// <summary>
/// Plain holder for one status string; Start and Update do nothing.
/// </summary>
public class PlatData : MonoBehaviour
{
    public string status;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
