/*
 * Runs an end-of-round popup that shows the saved best and current scores, bounces two panels in
 * and then pauses the game, and fills an ad slot from a string array or falls back to a retry
 * state. setInitFind must run first, because it caches the child references that SetAd and
 * OnEnable use. Button handlers play a sound through the main camera and forward their actions to
 * the object named "_GM".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DigitalRuby.Tween;

public class AdPopManager : MonoBehaviour
{
    private Text BestScore, CurrentScore, AdBtnText, AdTitle, AdDescript;
    private RawImage AdBigImg, AdIcon;
    private GameObject GMGo;
    private RectTransform TvRectTransfrom, HomeRectTransfrom;
    /// <summary>
    /// True only when the last SetAd call got a non-empty title; AdClick uses it to choose between
    /// forwarding the click and retrying.
    /// </summary>
    private bool IsExsitAd;

    /// <summary>
    /// Keyframes for Anim: collapsed, overshoot to 1.2, undershoot to 0.8, then rest at normal
    /// size.
    /// </summary>
    public static Vector3[] ScaleList = new Vector3[4]{
        new Vector3(0,0,1f),
        new Vector3(1.2f,1.2f,1f),
        new Vector3(0.8f,0.8f,1f),
        new Vector3(1,1,1f) };

    public void setInitFind()
    {
        BestScore = transform.FindChild("Tv/BestScore").GetComponent<Text>();
        CurrentScore = transform.FindChild("Tv/CurrentScore").GetComponent<Text>();
        AdBtnText = transform.FindChild("Tv/AdBtn/AdBtnText").GetComponent<Text>();
        AdBigImg = transform.FindChild("Tv/AdBigImg").GetComponent<RawImage>();
        AdIcon = transform.FindChild("Tv/AdIcon").GetComponent<RawImage>();
        AdTitle = transform.FindChild("Tv/AdTitle").GetComponent<Text>();
        AdDescript = transform.FindChild("Tv/AdDescript").GetComponent<Text>();
        TvRectTransfrom = transform.FindChild("Tv").GetComponent<RectTransform>();
        HomeRectTransfrom = transform.FindChild("Home").GetComponent<RectTransform>();
    }
    /// <summary>
    /// Expects the title, description, big-image URL, button text and icon URL at indexes 0 to 4;
    /// an empty title means no ad, and then only index 0 is read.
    /// </summary>
    public void SetAd(string[] datas)
    {
        // Textures are cleared first so the previous ad's images are not shown while the new
        // downloads run.
        AdBigImg.texture=null;
        AdIcon.texture = null;
        if (datas[0].Equals(string.Empty))
        {
            IsExsitAd = false;
            AdBigImg.texture = GM.FbNone;
            AdIcon.gameObject.SetActive(false);
            AdTitle.text =string.Empty;
            AdDescript.text=string.Empty;
            AdBtnText.text="RETRY";
        }
        else 
        {
            IsExsitAd = true;
            AdIcon.gameObject.SetActive(true);
            StartCoroutine(ImageSetTexture(datas[2], AdBigImg));
            StartCoroutine(ImageSetTexture(datas[4], AdIcon));
            AdTitle.text = datas[0];
            AdDescript.text = datas[1];
            AdBtnText.text = datas[3];
        }
    }


    /// <summary>
    /// Assigns the texture only after the request finishes; the coroutine stops if this object is
    /// deactivated first.
    /// </summary>
    IEnumerator ImageSetTexture(string url, RawImage imageUi)
    {
        WWW www = new WWW(url);
        yield return www;
        imageUi.texture = www.texture;
    }
    void OnEnable()
    {
        // Null until setInitFind has run, so an enable before that skips the scores and the
        // animation.
        if (HomeRectTransfrom == null) return;
        BestScore.text = PlayerPrefs.GetInt("best", 0) + "";
        CurrentScore.text = PlayerPrefs.GetInt("current", 0) + "";
        StartCoroutine(Anim(HomeRectTransfrom, 0));
        // The panel pops 0.2 s after Home. The game is paused only at the end, because
        // WaitForSeconds uses scaled time and would never finish at zero, and only if the
        // popup is still up: a click may have closed it while it popped.
        StartCoroutine(Anim(TvRectTransfrom, 0.2f, () => { if (gameObject.activeInHierarchy) Time.timeScale = 0; }));
    }
    /// <summary>
    /// After the delay, three chained tweens run for 0.3 s, 0.2 s and 0.1 s, so the bounce ends 0.6
    /// s after interval and only then calls complete.
    /// </summary>
    public static IEnumerator Anim(RectTransform transform, float interval, System.Action complete = null)
    {
        transform.localScale = ScaleList[0];
        yield return new WaitForSeconds(interval);
        TweenFactory.Tween(transform.name, ScaleList[0], ScaleList[1], 0.3f, TweenScaleFunctions.SineEaseIn, (t) =>
        {
            transform.localScale = t.CurrentValue;
        }, t =>
        {
            TweenFactory.Tween(transform.name, ScaleList[1], ScaleList[2], 0.2f, TweenScaleFunctions.SineEaseIn, (t2) =>
            {
                transform.localScale = t2.CurrentValue;
            }, t2 =>
            {
                TweenFactory.Tween(transform.name, ScaleList[2], ScaleList[3], 0.1f, TweenScaleFunctions.SineEaseIn, (t3) =>
                {
                    transform.localScale = t3.CurrentValue;
                }, t3 =>
                {
                    if (complete != null) complete();
                });
            });
        });
    }

    /// <summary>
    /// The lookup by name runs once and is reused; after the object is destroyed, Unity's null
    /// check makes the next call search again.
    /// </summary>
    public GameObject GetGM()
    {
        if (GMGo == null)
        {
            GMGo = GameObject.Find("_GM");
        }
        return GMGo;
    }
    public void HomeClick()
    {
        Camera.main.SendMessage("PlaySound", 0);
        SceneManager.LoadScene(0);
    }
    public void RetryClick()
    {
        Camera.main.SendMessage("PlaySound", 0);
        GetGM().SendMessage("ReStart");
        // Deactivating the popup stops coroutines started on it, such as a pending Anim delay.
        gameObject.SetActive(false);
    }
    private static System.Action ad;
    public void AdClick()
    {
        Camera.main.SendMessage("PlaySound", 0);
        // With no ad the button reads RETRY, so it acts as retry.
        if (!IsExsitAd) { RetryClick(); return; }
        GetGM().SendMessage("AdClick");
    }


}
