using UnityEngine;

namespace Lean
{
	// This component resets this GameObject's Rigidbody2D velocities when it despawns
	[RequireComponent(typeof(Rigidbody2D))]
	public class LeanPooledRigidbody2D : MonoBehaviour
	{
		protected virtual void OnSpawn()
		{
		}

		/// <summary>
		/// In 2D angular velocity is a single float, so it resets to zero.
		/// </summary>
		protected virtual void OnDespawn()
		{
			var r = GetComponent<Rigidbody2D>();
			
			r.velocity        = Vector2.zero;
			r.angularVelocity = 0.0f;
		}
	}
}
