using UnityEngine;

public class DebugFingerTracking : MonoBehaviour
{
	[SerializeField] RectTransform rect;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButton(0))
		{
			rect.gameObject.SetActive(true);
			// Pointer position scaled to 0..1 so it can be used as an anchor. Equal min and max
			// pin the rect to that point.
			float nX = Input.mousePosition.x / Screen.width;
			float nY = Input.mousePosition.y / Screen.height;

			rect.anchorMin = new Vector2(nX, nY);
			rect.anchorMax = rect.anchorMin;
		}
		else
		{
			rect.gameObject.SetActive(false);
		}
	}
}
