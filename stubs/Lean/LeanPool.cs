// Small working replacement for the Lean pooling library's LeanPool that SimplePooling and
// SimpleDelayedPooling call: despawned clones are kept per prefab and reused, with OnSpawn and
// OnDespawn sent to them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	public static class LeanPool
	{
		static readonly Dictionary<GameObject, Stack<GameObject>> despawned = new Dictionary<GameObject, Stack<GameObject>>();
		static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
		static Delayer delayer;

		/// <summary>
		/// Reuses the clone of the prefab despawned last, or instantiates one; places and activates it.
		/// </summary>
		public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			GameObject clone;
			if (despawned.TryGetValue(prefab, out var pool) && pool.Count > 0)
			{
				clone = pool.Pop();
			}
			else
			{
				clone = (GameObject)Object.Instantiate(prefab, position, rotation);
				prefabOf[clone] = prefab;
			}
			clone.transform.position = position;
			clone.SetActive(true);
			clone.SendMessage("OnSpawn");
			return clone;
		}

		/// <summary>
		/// Deactivates the clone and keeps it for reuse.
		/// </summary>
		public static void Despawn(GameObject clone)
		{
			clone.SendMessage("OnDespawn");
			clone.SetActive(false);
			var prefab = prefabOf[clone];
			if (!despawned.ContainsKey(prefab)) despawned[prefab] = new Stack<GameObject>();
			despawned[prefab].Push(clone);
		}

		/// <summary>
		/// Despawns the clone after delay seconds of game time.
		/// </summary>
		public static void Despawn(GameObject clone, float delay)
		{
			if (delayer == null || !delayer.gameObject.activeInHierarchy)
			{
				var go = new GameObject("LeanPool");
				Object.DontDestroyOnLoad(go);
				delayer = go.AddComponent<Delayer>();
			}
			delayer.StartCoroutine(DespawnLater(clone, delay));
		}

		static IEnumerator DespawnLater(GameObject clone, float delay)
		{
			yield return new WaitForSeconds(delay);
			Despawn(clone);
		}

		class Delayer : MonoBehaviour
		{
		}
	}
}
