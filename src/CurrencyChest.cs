/*
 * Fires the Open animation once, on the first frame its parent TargetsGroup reports that it has
 * ended.
 */
using UnityEngine;

public class CurrencyChest : MonoBehaviour
{
	TargetsGroup group;

	[SerializeField] Animator animator;

	bool opened;

	void Start()
	{
		group = GetComponentInParent<TargetsGroup>();
	}

	// Update is called once per frame
	void Update()
	{
		if(group.IsEnded() && !opened)
		{
			animator.SetTrigger("Open");
			opened = true;
		}
	}
}
