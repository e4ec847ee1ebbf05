/*
 * Lets this object receive pointer-down events through Unity's EventSystem interface, with an
 * empty handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
