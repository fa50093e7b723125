using UnityEngine;

namespace Lean
{
	// This component resets this GameObject's Rigidbody velocities when it despawns
	[RequireComponent(typeof(Rigidbody))]
	public class LeanPooledRigidbody : MonoBehaviour
	{
		protected virtual void OnSpawn()
		{
		}

		/// <summary>
		/// Clears motion so a reused object does not keep its earlier speed.
		/// </summary>
		protected virtual void OnDespawn()
		{
			var r = GetComponent<Rigidbody>();

			r.velocity        = Vector3.zero;
			r.angularVelocity = Vector3.zero;
		}
	}
}
