/*
 * Spawns a burst of pooled currency objects under this transform. After initDelay, one appears
 * every spawnDelay seconds, each at a random local offset. Each is launched along a randomly
 * tilted forward at a random speed between minSpeed and maxSpeed. Spawn only starts a coroutine,
 * so repeated calls run bursts at the same time.
 */
using System.Collections;
using System.Collections.Generic;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

public class CurrencySpawner : MonoBehaviour
{
	[SerializeField] float minSpeed;
	[SerializeField] float maxSpeed;
	[SerializeField] float initDelay;
	[SerializeField] float spawnDelay;
	[SerializeField] Vector3 randomDeltaMax;
	[SerializeField] Vector3 randomAddRotMax;

	public void Spawn(CoreDef coreDef, int count)
	{
		StartCoroutine(SpawnRoutine(coreDef, count));
	}

	IEnumerator SpawnRoutine(CoreDef def, int count)
	{
		yield return new WaitForSeconds(initDelay);

		for (int i = 0; i < count; ++i)
		{
			var curr = PoolsManager.InstantiatePrefab(def.currencyPrefab, transform);
			// Each axis is uniform within plus or minus randomDeltaMax. For example, (0.5, 0, 0)
			// spreads coins along local x only.
			curr.transform.localPosition = new Vector3(Random.Range(-randomDeltaMax.x, randomDeltaMax.x),
				Random.Range(-randomDeltaMax.y, randomDeltaMax.y), Random.Range(-randomDeltaMax.z, randomDeltaMax.z));

			curr.gameObject.SetActive(true);

			var direction = transform.forward;
			// A random Euler tilt applied to the world forward, with each angle within plus or
			// minus randomAddRotMax in degrees.
			var rand = Quaternion.Euler(Random.Range(-randomAddRotMax.x, randomAddRotMax.x),
				Random.Range(-randomAddRotMax.y, randomAddRotMax.y), Random.Range(-randomAddRotMax.z, randomAddRotMax.z));
			direction = rand * direction;

			curr.Spawn(direction, Random.Range(minSpeed, maxSpeed));

			// The wait also follows the last coin, so the routine ends spawnDelay after the final
			// spawn.
			yield return new WaitForSeconds(spawnDelay);

		}
	}
}
