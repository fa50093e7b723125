using UnityEngine;
using System.Collections.Generic;

public class SimplePooling : MonoBehaviour
{
	public GameObject Prefab;
	
	/// <summary>
	/// Tracks live clones so DespawnPrefab can hand them back newest first.
	/// </summary>
	private List<GameObject> clones = new List<GameObject>();
	
	public void SpawnPrefab()
	{
		// Spawn a prefab in a random location on a plane
		var point    = Random.insideUnitCircle * 6.0f;
		var position = new Vector3(point.x, point.y);
		var clone    = Lean.LeanPool.Spawn(Prefab, position, Quaternion.identity);
		
		// Add the clone to our list
		clones.Add(clone);
	}
	
	/// <summary>
	/// Does nothing when no clones are tracked; the last spawned clone goes first.
	/// </summary>
	public void DespawnPrefab()
	{
		// Does our list have something in it?
		if (clones.Count > 0)
		{
			// Get the last index
			var index = clones.Count - 1;
			
			// Get the clone at that index
			var clone = clones[index];
			
			// Remove that clone from the list
			clones.RemoveAt(index);
			
			// Despawn the clone
			Lean.LeanPool.Despawn(clone);
		}
	}
}
