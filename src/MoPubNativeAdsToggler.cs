/*
 * In play mode, Awake disables the component so Update stops. In the editor, each Update hides
 * this object from the hierarchy and inspector and deactivates its direct children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoPubNativeAdsToggler : MonoBehaviour
{
    void Awake()
    {
        if (Application.isPlaying)
        {
            enabled = false;
        }
    }

    void Update()
    {
        gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
    }
}
