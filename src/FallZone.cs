using UnityEngine;

/// <summary>
/// Holds no logic. Its Unity callbacks are empty.
/// </summary>
public class FallZone : MonoBehaviour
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
