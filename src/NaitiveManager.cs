/*
 * Bridges the game to the current Android activity through AndroidJavaObject calls for sign-in,
 * leaderboard, achievements and ad data, and records sign-in from a message callback.
 */
using UnityEngine;

public class NaitiveManager : MonoBehaviour
{
    private AndroidJavaObject androidObject;
    public static bool IsSigned;

    // Use this for initialization
    void Awake()
    {
        // Kept alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // The activity is fetched in Start, so calls made before Start runs have no object to
        // call.
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        androidObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public string[] GetFacebookAd()
    {
        return androidObject.Call<string[]>("getFacebookInfo");
    }

    public void AdClick()
    {
        androidObject.Call("adClick");
    }

    public void SignIn()
    {
        androidObject.Call("signInStart");
    }

    public void SetLeaderBoardScore(long point)
    {
        androidObject.Call("submitSore", point);
    }

    public void ShowLeaderBoard()
    {
        androidObject.Call("openLeaderBoard");
    }

    public void ShowAchievement()
    {
        androidObject.Call("openAchievement");
    }

    public void SetAchievement(string id)
    {
        androidObject.Call("setAchievement", id);
    }

    public void OnAndroidMessage(string message)
    {
        // IsSigned is static and only ever set true here; GM's achievement reporting waits on it.
        if (message.Equals("onSignInSucceeded"))
        {
            IsSigned = true;
        }
    }
}
