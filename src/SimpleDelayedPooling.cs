using UnityEngine;

public class SimpleDelayedPooling : MonoBehaviour
{
	public GameObject Prefab;
	
	public float DespawnDelay = 1.0f;
	
	public void SpawnPrefab()
	{
		// Spawn a prefab in a random location on a plane
		var point    = Random.insideUnitCircle * 6.0f;
		// The circle point becomes x and y, with z left at zero, within radius 6.
		var position = new Vector3(point.x, point.y);
		var clone    = Lean.LeanPool.Spawn(Prefab, position, Quaternion.identity);

		// Despawn a clone after some seconds
		Lean.LeanPool.Despawn(clone, DespawnDelay);
	}
}
