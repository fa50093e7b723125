// Small working replacement for the DigitalRuby tween library that GM and AdPopManager call: value
// tweens under a key, advanced every frame by Time.deltaTime from a MonoBehaviour's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>
	/// Easing curves from progress 0..1 to 0..1.
	/// </summary>
	public static class TweenScaleFunctions
	{
		public static readonly Func<float, float> Linear = t => t;
		public static readonly Func<float, float> SineEaseIn = t => 1 - (float)Math.Cos(t * Math.PI / 2);
		public static readonly Func<float, float> QuinticEaseOut = t => 1 - (float)Math.Pow(1 - t, 5);
	}

	public abstract class TweenBase
	{
		internal object key;

		/// <summary>
		/// Moves on by deltaTime and calls progress; true once it has reached its end.
		/// </summary>
		internal abstract bool Advance(float deltaTime);

		internal abstract void Complete();
	}

	public class ValueTween<T> : TweenBase
	{
		public T CurrentValue;
		internal T start, end;
		internal float duration, elapsed;
		internal Func<float, float> scale;
		internal Func<T, T, float, T> lerp;
		internal Action<ValueTween<T>> progress, completion;

		internal override bool Advance(float deltaTime)
		{
			elapsed += deltaTime;
			bool ended = elapsed >= duration;
			CurrentValue = ended ? end : lerp(start, end, scale(elapsed / duration));
			progress?.Invoke(this);
			return ended;
		}

		internal override void Complete() => completion?.Invoke(this);
	}

	public static class TweenFactory
	{
		static TweenRunner runner;

		public static ValueTween<float> Tween(object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ValueTween<float>> progress, Action<ValueTween<float>> completion)
		{
			return Add(key, start, end, duration, scaleFunc, progress, completion, (a, b, t) => a + (b - a) * t);
		}

		public static ValueTween<Vector3> Tween(object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ValueTween<Vector3>> progress, Action<ValueTween<Vector3>> completion)
		{
			return Add(key, start, end, duration, scaleFunc, progress, completion, (a, b, t) => a + (b - a) * t);
		}

		public static ValueTween<Color> Tween(object key, Color start, Color end, float duration, Func<float, float> scaleFunc, Action<ValueTween<Color>> progress, Action<ValueTween<Color>> completion)
		{
			return Add(key, start, end, duration, scaleFunc, progress, completion,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
		}

		/// <summary>
		/// A new tween under the key of a running one replaces it.
		/// </summary>
		static ValueTween<T> Add<T>(object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ValueTween<T>> progress, Action<ValueTween<T>> completion, Func<T, T, float, T> lerp)
		{
			if (runner == null || !runner.gameObject.activeInHierarchy)
			{
				var go = new GameObject("TweenFactory");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<TweenRunner>();
			}
			var tween = new ValueTween<T> { key = key, CurrentValue = start, start = start, end = end, duration = duration, scale = scaleFunc, lerp = lerp, progress = progress, completion = completion };
			runner.tweens.RemoveAll(t => t.key.Equals(key));
			runner.tweens.Add(tween);
			return tween;
		}
	}

	/// <summary>
	/// Advances the running tweens each frame and completes those that reached their end.
	/// </summary>
	public class TweenRunner : MonoBehaviour
	{
		internal readonly List<TweenBase> tweens = new List<TweenBase>();

		void Update()
		{
			foreach (var tween in tweens.ToArray())
			{
				if (tweens.Contains(tween) && tween.Advance(Time.deltaTime))
				{
					tweens.Remove(tween);
					tween.Complete();
				}
			}
		}
	}
}
