/*
 * Keeps a static per-type stack of reusable objects. Despawn pushes non-null instances after
 * running an optional hook. Spawn removes one and returns it, then runs its own hook.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lean
{
	public static class LeanClassPool<T>
		where T : class
	{
		private static List<T> cache = new List<T>();

		public static T Spawn()
		{
			return Spawn(null, null);
		}

		public static T Spawn(System.Action<T> onSpawn)
		{
			return Spawn(null, onSpawn);
		}

		public static T Spawn(System.Predicate<T> match)
		{
			return Spawn(match, null);
		}

		public static T Spawn(System.Predicate<T> match, System.Action<T> onSpawn)
		{
			// Without a predicate the last item is taken. On an empty cache, or when nothing
			// matches, the index is -1 and null is returned, so callers must create a new
			// instance.
			var index    = match != null ? cache.FindIndex(match) : cache.Count - 1;
			var instance = index >= 0 ? cache[index] : null;

			if (instance != null)
			{
				cache.RemoveAt(index);
				
				if (onSpawn != null) onSpawn(instance);
			}

			return instance;
		}

		public static void Despawn(T instance)
		{
			Despawn(instance, null);
		}

		public static void Despawn(T instance, System.Action<T> onDespawn)
		{
			if (instance != null)
			{
				if (onDespawn != null) onDespawn(instance);

				cache.Add(instance);
			}
		}
	}
}
