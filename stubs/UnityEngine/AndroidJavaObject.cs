// Stand-in for the engine's Java bridge and the game's Android activity, which talks to an ad network
// and to the sign-in, leaderboard and achievement services: none of that can be had here, so the
// activity prints each call and answers it itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>
		/// The ad the activity gives: title, text, image URL, button text, icon URL; all empty (no ad) until the host sets one.
		/// </summary>
		public string[] Ad = { "", "", "", "", "" };
		readonly List<string> achievements = new List<string>();
		long best;

		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

		public T Call<T>(string methodName, params object[] args)
		{
			Console.WriteLine("activity: " + methodName + " " + string.Join(" ", args));
			switch (methodName)
			{
				case "getFacebookInfo":
					return (T)Ad.Clone();
				case "adClick":
					Console.WriteLine("activity: the ad's link opens");
					break;
				case "signInStart":
					// Signed in; the activity answers through UnitySendMessage.
					GameObject.Find("_NativeManager")?.SendMessage("OnAndroidMessage", "onSignInSucceeded");
					break;
				case "submitSore":
					best = Math.Max(best, Convert.ToInt64(args[0]));
					break;
				case "openLeaderBoard":
					Console.WriteLine("activity: leaderboard best " + best);
					break;
				case "setAchievement":
					achievements.Add((string)args[0]);
					break;
				case "openAchievement":
					Console.WriteLine("activity: achievements " + string.Join(" ", achievements));
					break;
				default:
					throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// The running activity; the host starts it with the scene.
		/// </summary>
		public static AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName) => (T)(object)currentActivity;
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}
}
