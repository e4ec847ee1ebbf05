/*
 * Points this renderer at one of the controller's shared ball materials, the extra one when extra
 * is set, so the controller's colour changes reach it.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceBallMat : MonoBehaviour
{
    MeshRenderer renderer;
    public bool extra;

    void Awake()
    {
        // Cached in Awake so SetExtra works even when it is called before Start.
        renderer = GetComponent<MeshRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        AssignMat();
    }

    public void SetExtra(bool extra)
    {
        this.extra = extra;
        AssignMat();
    }

    void AssignMat()
    {
        if (extra)
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.ExtraBallMat;
        }
        else
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.BallMat;
        }
    }
}
