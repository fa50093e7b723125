/*
 * Runs the game loop. It loads prefabs behind a progress bar, plays an intro chain of tweens, then
 * keeps sliding a random pair of walls to a meeting point and scores a point each time the player
 * is still alive afterwards. Control passes from LoadResource through UpdateProgress to
 * LoadComplete, then Ready, WallStart, WallReverse and DelayWallStart, which calls WallStart
 * again; coroutines and tween completion callbacks make each hop. Die breaks the cycle through
 * IsPlayerDie, saves scores and opens the retry popup, and ReStart resets run state before calling
 * Ready again.
 */
using System;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GM : MonoBehaviour
{

    /// <summary>
    /// Pairs an achievement key with the exact count that unlocks it; a PlayerPrefs flag stored
    /// under the same key keeps it from being reported twice.
    /// </summary>
    private class AchievementInfo
    {
        private NaitiveManager Native;
        public string key;
        public int value;

        public AchievementInfo(NaitiveManager Native, string key, int value)
        {
            this.Native = Native;
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// Returns true only when value equals the target exactly, the key's flag is still 0, the
        /// player is signed in and a manager was given; it then reports the key and sets the flag
        /// to 1, so later calls return false. Passing 11 to the entry for 10 does nothing, so
        /// callers must check on every increment.
        /// </summary>
        public bool setAchievement(int value)
        {
            if (this.value == value && PlayerPrefs.GetInt(key, 0) == 0 && NaitiveManager.IsSigned && Native != null)
            {
                Native.SetAchievement(key);
                PlayerPrefs.SetInt(key, 1);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Equals the number of UpdateProgress calls LoadResource makes: eight single loads plus ten
    /// left/right wall pairs, 8 + 20 = 28; LoadComplete fires only when the count reaches exactly
    /// this value.
    /// </summary>
    private const float LoadObjectMax = 28;
    /// <summary>
    /// The first wall takes 1.2 s and each WallStart shortens the next by 0.04 s, with the 0.7 s
    /// floor applied as the next wall starts. Traced: the 14th wall would get 1.2 - 13 × 0.04 =
    /// 0.68 and is clamped to 0.7, and every later wall uses 0.7.
    /// </summary>
    private const float START_DURATION = 1.2f;
    private const float LIMIT_WALL_DURATION = 0.7f;
    private const float DECREASE_DURATION = 0.04f;

    /// <summary>
    /// Tilt range in degrees: tilting begins at START_ANGLE_POINT with ±10, widens by 2 per wall
    /// and is capped at ±40, which is reached at 15 + 15 = 30 points.
    /// </summary>
    private const float START_ANGLE_RANGE = 10;
    private const float LIMIT_ANGLE_RANGE = 40;
    private const float INCREASE_ANGLE = 2;

    private const int START_ANGLE_POINT = 15;

    /// <summary>
    /// Points needed before the meeting point moves off x = 0 to a random x between EndPoint and
    /// -EndPoint.
    /// </summary>
    private const int END_CHANGE_POINT = 5;

    public GameObject Player;
    /// <summary>
    /// Set by Die and cleared by ReStart; WallReverse reads it to skip scoring and to stop
    /// scheduling new walls.
    /// </summary>
    public bool IsPlayerDie;
    public GameObject MapContainer;

    public Text Counter;
    public RawImage LoadingBg;
    public GameObject GameCanvas;

    public AudioSource SuccessAudio;

    public Image LoadingImage;

    private GameObject Boom;
    private GameObject AdPop;
    private GameObject ResumePop;
    private GameObject FinishPop;
    private AdPopManager AdPopMgr;

    /// <summary>
    /// Walls survived in the current run; it gates tilting and meeting-point shifts, drives the
    /// background change every 4 points and is saved as the score on death.
    /// </summary>
    private int Point;

    //색상
    private Color[]
        BgColors = {new Color(), new Color(), new Color(), new Color(), new Color()};

    private SpriteRenderer BackgroundRenderer;
    /// <summary>
    /// Starts at -1 so the first NextColor lands on index 0; Ready resets it to -1 each run.
    /// </summary>
    private int CurrentColorIndex = -1;

    // 관련
    private Vector3[] CounterAnimVector = {new Vector3(3, 3, 1), new Vector3(1, 1, 1), new Vector3(0, 0, 1)};

    // 로딩 처리
    private float LoadedCnt;

    public GameObject StartUfo;
    public GameObject Cone;

    // 맵
    private GameObject left;
    /// <summary>
    /// Together with left, the wall pair in play: chosen in WallStart, moved back and hidden in
    /// WallReverse.
    /// </summary>
    private GameObject right;

    // WallLeft, WallRight 시작, 끝 좌표
    private Vector3 startLeft = new Vector3(-6.7f, 0, 0);
    /// <summary>
    /// Only x changes, shared with endRight; it stays 0 until END_CHANGE_POINT and ReStart zeroes
    /// it again.
    /// </summary>
    private Vector3 endLeft = new Vector3();

    private Vector3 startRight = new Vector3(6.7f, 0, 0);
    private Vector3 endRight = new Vector3();
    private SpriteRenderer PlayerRender;

    private RectTransform UfoRectTransform;

    public SpriteRenderer GuideLine;

    private NaitiveManager NaitiveMgr;

    /// <summary>
    /// Static, so it can be read without a GM reference; filled during LoadResource from the
    /// FbNoneImage prefab's texture.
    /// </summary>
    public static Texture FbNone;

    // 시간 변수들
    private float WallDuration = START_DURATION;
    /// <summary>
    /// Current tilt range in degrees; ReStart resets it together with WallDuration.
    /// </summary>
    private float WallAngleRange = START_ANGLE_RANGE;

    /// <summary>
    /// World x computed in Start that bounds the random meeting point.
    /// </summary>
    private float EndPoint = 0;

    // 도전과제들
    private List<AchievementInfo> AchievementPlayList = new List<AchievementInfo>();
    private List<AchievementInfo> AchievementPointList = new List<AchievementInfo>();

    // 시작!
    void Start()
    {
        // The loading cover stays up until LoadComplete fades it out.
        LoadingBg.gameObject.SetActive(true);
        // A screen x three-eighths of the way in from the left, e.g. 1080 px wide gives 540 - 135
        // = 405 px; the next line converts it to world x so the meeting range follows the screen
        // width.
        EndPoint = Screen.width / 2f - Screen.width / 8f;
        EndPoint = Camera.main.ScreenToWorldPoint(new Vector3(EndPoint, 0)).x;
        // Achievement lists are filled only when the native manager object exists; Ready and
        // WallReverse walk these lists, so they stay empty without it.
        var NativeObj = GameObject.Find("_NativeManager");
        if (NativeObj != null)
        {
            NaitiveMgr = NativeObj.GetComponent<NaitiveManager>();
            AchievementPointList = new List<AchievementInfo>();
            AchievementPlayList = new List<AchievementInfo>();
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_1", 1));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_10", 10));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_15", 15));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_25", 25));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_50", 50));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_100", 100));
            AchievementPointList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_POINT_500", 500));

            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_1", 1));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_10", 10));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_50", 50));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_100", 100));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_500", 500));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_1000", 1000));
            AchievementPlayList.Add(new AchievementInfo(NaitiveMgr, "ACHIEVEMENT_ID_PLAY_3000", 3000));
        }

        // This transform belongs to the loading bar image, which LoadComplete slides down.
        UfoRectTransform = LoadingImage.gameObject.GetComponent<RectTransform>();

        // TryParseHtmlString writes straight into the array slots, giving the five colors
        // NextColor cycles through.
        ColorUtility.TryParseHtmlString("#FEFFEAFF", out BgColors[0]);
        ColorUtility.TryParseHtmlString("#B9FCFFFF", out BgColors[1]);
        ColorUtility.TryParseHtmlString("#FFDCA8FF", out BgColors[2]);
        ColorUtility.TryParseHtmlString("#613F9DFF", out BgColors[3]);
        ColorUtility.TryParseHtmlString("#2A2D4EFF", out BgColors[4]);
        // Loading runs as a coroutine so the progress bar can redraw between steps.
        StartCoroutine(LoadResource());
    }

    // 배경 전환 후 다음배경으로
    private void NextColor()
    {
        // Wraps after the last color, so indices run 0, 1, 2, 3, 4, 0; the fade starts from the
        // renderer's current color, not from the previous array entry.
        CurrentColorIndex++;
        if (CurrentColorIndex > BgColors.Length - 1)
        {
            CurrentColorIndex = 0;
        }
        TweenFactory.Tween(
            BackgroundRenderer.name,
            BackgroundRenderer.color, // 시작 색상
            BgColors[CurrentColorIndex], // 끝 색상 (Bg
            1.5f,
            TweenScaleFunctions.SineEaseIn,
            (t) =>
            {
                BackgroundRenderer.color = t.CurrentValue;
            },
            (t) =>
            {
            });
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause-" + pauseStatus);
        if (pauseStatus)
        {
            // Going to the background shows the resume popup once it is loaded, unless another
            // popup is already up. Time is frozen either way.
            if (ResumePop != null && !IsShow(AdPop) && !IsShow(FinishPop))
            {
                ResumePop.SetActive(true);
            }
            Time.timeScale = 0;
        }
        else
        {
            // Coming back resumes time only when no popup is showing; otherwise time stays at 0
            // until a handler such as ResumeClick, ResumeClick2 or ReStart sets it to 1.
            if (!IsShow(AdPop) && !IsShow(ResumePop) && !IsShow(FinishPop))
            {
                Time.timeScale = 1;
            }
        }
    }

    public void ResumeClick()
    {
        ResumePop.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Forwarded only when the native manager was found in Start.
    /// </summary>
    public void AdClick()
    {
        if (NaitiveMgr != null)
        {
            NaitiveMgr.AdClick();
        }
    }

    // 리소스 로드
    private IEnumerator LoadResource()
    {
        // Each load is followed by one UpdateProgress step, and the number of steps must equal
        // LoadObjectMax, so adding or removing a load here means changing that constant.
        GameObject bg = Util.LoadResPrefab("Prefab/background");
        BackgroundRenderer = bg.transform.FindChild("bg").GetComponent<SpriteRenderer>();
        yield return UpdateProgress();
        FbNone = Util.LoadResPrefab("Prefab/FbNoneImage").GetComponent<RawImage>().texture;
        yield return UpdateProgress();
        BackgroundRenderer = bg.transform.FindChild("bg").GetComponent<SpriteRenderer>();
        yield return UpdateProgress();
        Player = Util.LoadResPrefab("Prefab/character");
        Player.SetActive(false);
        PlayerRender = Player.GetComponent<SpriteRenderer>();
        yield return UpdateProgress();
        Boom = Util.LoadResPrefab("Prefab/Boom");
        Boom.transform.parent = MapContainer.transform;
        Boom.name = "Boom";
        Boom.SetActive(false);
        yield return UpdateProgress();

        AdPop = Util.LoadResPrefab("Prefab/RetryPopup");
        // Passing false keeps the prefab's own UI layout values instead of its world position.
        AdPop.GetComponent<RectTransform>().SetParent(GameCanvas.transform, false);
        AdPop.name = "RetryPopup";
        AdPopMgr = AdPop.GetComponent<AdPopManager>();
        AdPopMgr.setInitFind();
        AdPop.SetActive(false);
        yield return UpdateProgress();

        ResumePop = Util.LoadResPrefab("Prefab/ResumePopup");
        ResumePop.GetComponent<RectTransform>().SetParent(GameCanvas.transform, false);
        ResumePop.name = "ResumePopup";
        ResumePop.SetActive(false);
        yield return UpdateProgress();

        FinishPop = Util.LoadResPrefab("Prefab/FinishPopup");
        FinishPop.GetComponent<RectTransform>().SetParent(GameCanvas.transform, false);
        FinishPop.name = "FinishPop";
        FinishPop.SetActive(false);
        yield return UpdateProgress();

        // Walls are loaded as ten numbered left/right pairs kept inactive under MapContainer;
        // WallStart finds them by these exact names.
        for (int i = 1; i <= 10; i++)
        {
            GameObject WallLeft = Util.LoadResPrefab(string.Format("Prefab/WallLeft{0}", i));
            WallLeft.transform.parent = MapContainer.transform;
            WallLeft.name = string.Format("WallLeft{0}", i);
            WallLeft.SetActive(false);
            yield return UpdateProgress();

            GameObject WallRight = Util.LoadResPrefab(string.Format("Prefab/WallRight{0}", i));
            WallRight.transform.parent = MapContainer.transform;
            WallRight.name = string.Format("WallRight{0}", i);
            WallRight.SetActive(false);
            yield return UpdateProgress();
        }
    }

    // Loadresource 작업 완료 후 알려줌
    private IEnumerator UpdateProgress()
    {
        // fillAmount runs from 1/28 up to 1; after 14 steps it is 0.5.
        LoadedCnt++;
        LoadingImage.fillAmount = LoadedCnt / LoadObjectMax;
        // Waiting for the end of the frame lets the bar redraw before the next load.
        yield return new WaitForEndOfFrame();
        // Exact equality holds because LoadedCnt only grows by 1 from 0, and such whole numbers
        // are exact floats; only the last step calls LoadComplete.
        if (LoadedCnt == LoadObjectMax)
        {
            LoadComplete();
        }
    }

    // 스타트 화면
    public void LoadComplete()
    {
        // Nested tweens, each started from the previous one's completion callback: the bar slides
        // down, the cover fades and hides, the start UFO drops, the cone widens, the player fades
        // in, then the UFO hides and Ready begins. Position, scale and color are structs, so each
        // is copied into a local, edited and written back on every update.
        Vector3 position = UfoRectTransform.transform.localPosition;
        TweenFactory.Tween(transform.name, 150f, -514f, 0.7f, TweenScaleFunctions.SineEaseIn, t =>
        {
            position.y = t.CurrentValue;
            UfoRectTransform.transform.localPosition = position;
        }, t =>
        {
            Color bgColor = LoadingBg.color;
            TweenFactory.Tween(StartUfo.name, 1f, 0, 0.3f, TweenScaleFunctions.SineEaseIn, t2 =>
            {
                bgColor.a = t2.CurrentValue;
                LoadingBg.color = bgColor;
            }, t2 =>
            {

                LoadingBg.gameObject.SetActive(false);
                Vector3 ufoPosition = StartUfo.transform.position;
                TweenFactory.Tween(StartUfo.name, 4.7f, 2.5f, 0.5f, TweenScaleFunctions.SineEaseIn, t3 =>
                {
                    ufoPosition.y = t3.CurrentValue;
                    StartUfo.transform.position = ufoPosition;
                }, t3 =>
                {
                    Vector3 scale = Cone.transform.localScale;
                    TweenFactory.Tween(StartUfo.name, 0, 1, 0.3f, TweenScaleFunctions.SineEaseIn, t4 =>
                    {
                        scale.x = t4.CurrentValue;
                        Cone.transform.localScale = scale;
                    }, t4 =>
                    {
                        Player.SetActive(true);
                        Color playerColor = PlayerRender.color;
                        TweenFactory.Tween(StartUfo.name, 0, 1, 0.3f, TweenScaleFunctions.SineEaseIn, t5 =>
                        {
                            playerColor.a = t5.CurrentValue;
                            PlayerRender.color = playerColor;
                        }, t5 =>
                        {
                            StartUfo.SetActive(false);
                            StartCoroutine(Ready());
                        });
                    });

                });
            });
        });
    }

    // 뒤로가기 버튼 이벤트 처리
    void Update()
    {
        // Esc버튼 눌렀을 때 Resume팝업, Retry 팝업이 없는 경우에만
        if (Input.GetKeyDown(KeyCode.Escape) && FinishPop != null && !IsShow(AdPop) && !IsShow(ResumePop))
        {
            // Time stays frozen while the finish popup is up; ResumeClick2 unfreezes it and
            // ExitClick quits.
            Time.timeScale = 0;
            FinishPop.SetActive(true);
        }
    }

    // 죽음처리
    public void Die()
    {
        // The message is sent before the player is deactivated, since Unity does not deliver
        // SendMessage to inactive objects.
        Player.SendMessage("TouchEnd");
        Player.SetActive(false);

        // Boom is found by the name given in LoadResource and moved to where the player died.
        Boom = MapContainer.transform.FindChild("Boom").gameObject;
        Boom.transform.position = Player.transform.position;
        Boom.SetActive(true);

        IsPlayerDie = true; // 리세시 중복 방지

        Camera.main.SendMessage("PlaySound", 1);

        // The leaderboard is updated only on a new best, while current is written on every death.
        var best = PlayerPrefs.GetInt("best", 0);
        if (best < Point)
        {
            PlayerPrefs.SetInt("best", Point); // 최고기록 저장
            if (NaitiveMgr != null)
            {
                NaitiveMgr.SetLeaderBoardScore(Point);
            }
        }
        PlayerPrefs.SetInt("current", Point); // 점수 저장

        StartCoroutine(ShowPop());
    }

    // 팝업 보여줌
    IEnumerator ShowPop()
    {
        // The retry popup opens 1.5 s after death; ad data is requested only when the native
        // manager exists.
        yield return new WaitForSeconds(1.5f);
        AdPop.SetActive(true);
        if (NaitiveMgr != null)
        {
            AdPopMgr.SetAd(NaitiveMgr.GetFacebookAd());
        }
    }

    // 리줌 버튼
    public void ResumeClick2()
    {
        FinishPop.SetActive(false);
        Time.timeScale = 1;
    }

    // 게임종료
    public void ExitClick()
    {
        Application.Quit();
    }

    // 새게임이나 Retry일 때 초기화 -> 꼭 잘 읽어보고 하세요...
    public void ReStart()
    {
        // Resets the run state WallStart and WallReverse read: death flag, wall timing, tilt
        // range, meeting points, success pitch and Point. It does this before Ready starts the
        // first wall, and any new per-run state must be reset here too.
        Time.timeScale = 1;
        if (Boom.activeSelf)
        {
            Boom.SetActive(false);
        }

        IsPlayerDie = false; // 죽음 취소
        Player.transform.position = Vector3.zero; // 플레이어 위치 초기화
        Player.SetActive(true);

        WallDuration = START_DURATION;
        WallAngleRange = START_ANGLE_RANGE;

        endLeft = new Vector3();
        endRight = new Vector3();

        SuccessAudio.pitch = 1;
        Point = 0;
        StartCoroutine(Ready());
    }

    // 준비시간
    IEnumerator Ready()
    {
        // READY shows for 1 s and GO for 0.5 s, then the background takes the first color and the
        // first wall starts.
        StartCoroutine(CounterAnim("READY"));
        yield return new WaitForSeconds(1.0f);
        StartCoroutine(CounterAnim("GO"));
        yield return new WaitForSeconds(0.5f);
        CurrentColorIndex = -1;
        NextColor();
        // 처음 벽 시작
        WallStart();

        // 도전과제 순회
        int playCnt = PlayerPrefs.GetInt("play_cnt", 0) + 1;
        // The stored play count rises once per Ready, so each new game or retry counts as a play.
        PlayerPrefs.SetInt("play_cnt", playCnt);
        for (int i = 0; i < AchievementPlayList.Count; i++)
        {
            if (AchievementPlayList[i].setAchievement(playCnt))
                break;
        }
    }

    private bool IsShow(GameObject go)
    {
        // True only for a non-null object that is itself active; the state of its parents is
        // ignored.
        if (go != null && go.activeSelf)
        {
            return true;
        }
        return false;
    }

    // 벽 시작
    private void WallStart()
    {
        // 벽 랜덤
        int randomIndex = UnityEngine.Random.Range(1, 11);
        // Int Range excludes its max, so the index is 1 to 10, and left and right always come from
        // the same numbered pair.
        left = MapContainer.transform.FindChild(string.Format("WallLeft{0}", randomIndex)).gameObject;
        left.transform.localPosition = startLeft;
        left.SetActive(true);

        right = MapContainer.transform.FindChild(string.Format("WallRight{0}", randomIndex)).gameObject;
        right.transform.localPosition = startRight;
        right.SetActive(true);

        // 벽 시간 진행된만큼 줄이거나 늘림
        if (WallDuration < LIMIT_WALL_DURATION)
        {
            // The clamp happens here, not after the decrease at the end, so the stored value can
            // sit below the floor between walls.
            WallDuration = LIMIT_WALL_DURATION;
        }

        if (WallAngleRange > LIMIT_ANGLE_RANGE)
        {
            WallAngleRange = LIMIT_ANGLE_RANGE;
        }

        float endAngle = 0;
        // Below 15 points endAngle stays 0; from then on it is random within ±range and the range
        // widens after use, e.g. ±10 at 15 points and ±12 at 16.
        if (Point >= START_ANGLE_POINT)
        {
            endAngle = UnityEngine.Random.Range(-WallAngleRange, WallAngleRange);
            WallAngleRange += INCREASE_ANGLE;
        }

        // 벽이 회전할 각도
        Vector3 angleVector = Vector3.zero;
        // Rotation is reset each wall, then tweened from 0 to endAngle over the same WallDuration
        // as the walls.
        MapContainer.transform.eulerAngles = angleVector;

        float endPos = 0;
        if (Point >= END_CHANGE_POINT)
        {
            // Float Range includes both ends and is symmetric about 0; both walls share endPos, so
            // they meet at one x.
            endPos = UnityEngine.Random.Range(EndPoint, -EndPoint);
            endLeft.x = endPos;
            endRight.x = endPos;
        }

        // The guide line marks the meeting point and angle, fades in over 0.5 s and is hidden when
        // the right wall's tween ends.
        GuideLine.transform.position = endLeft;
        GuideLine.transform.eulerAngles = new Vector3(0, 0, endAngle);

        TweenFactory.Tween(GuideLine.name, 0f, 1f, 0.5f, TweenScaleFunctions.Linear,
            (t) =>
            {
                Color color = GuideLine.color;
                color.a = t.CurrentValue;
                GuideLine.color = color;
            },
            (t) =>
            {
            });

        TweenFactory.Tween(MapContainer.name, 0f, endAngle, WallDuration, TweenScaleFunctions.Linear,
            (t) =>
            {
                angleVector.z = t.CurrentValue;
                MapContainer.transform.eulerAngles = angleVector;
            },
            (t) =>
            {
            });

        TweenFactory.Tween(left.name, startLeft, endLeft, WallDuration, TweenScaleFunctions.Linear,
            (t) =>
            {
                left.transform.localPosition = t.CurrentValue;
            },
            (t) =>
            {
            });

        // Only the right wall's completion drives the next step; both tweens share one duration,
        // so the left wall has arrived too.
        TweenFactory.Tween(right.name, startRight, endRight, WallDuration,
            TweenScaleFunctions.Linear,
       (t) =>
       {
           right.transform.localPosition = t.CurrentValue;
       },
       (t) =>
       {
           Color color = GuideLine.color;
           color.a = 0;
           GuideLine.color = color;
           StartCoroutine(WallReverse());
       });

        // The decrease applies to the next wall; this one already used the old duration.
        WallDuration -= DECREASE_DURATION;
    }

    // 벽 역순으로 하기
    IEnumerator WallReverse()
    {
        // Short pause with the walls closed before checking death; a Die during this pause cancels
        // scoring and the next wall.
        yield return new WaitForSeconds(0.1f);

        if (!IsPlayerDie)
        {
            // Pitch rises 0.2 per point from 1 and reaches the cap of 3 after 10 points.
            SuccessAudio.pitch += 0.2f;
            if (SuccessAudio.pitch > 3)
            {
                SuccessAudio.pitch = 3;
            }
            Camera.main.SendMessage("PlaySound", 2);
            // Int Range gives 1 to 10, so r ≤ 3 plays an extra sound 3, 4 or 5 on 30% of points.
            int r = UnityEngine.Random.Range(1, 11);
            if (r <= 3)
            {
                int r2 = UnityEngine.Random.Range(3, 6);
                Debug.Log("r2=" + r2);
                Camera.main.SendMessage("PlaySound", r2);
            }

            Point++;
            // Checked right after each increment because achievements match only exact values.
            for (int i = 0; i < AchievementPointList.Count; i++)
            {
                if (AchievementPointList[i].setAchievement(Point))
                    break;
            }

            StartCoroutine(SuccessAnim());
            StartCoroutine(CounterAnim(Point.ToString()));
        }

        TweenFactory.Tween(left.name, endLeft, startLeft, 0.2f, TweenScaleFunctions.Linear,
        (t2) =>
        {
            left.transform.localPosition = t2.CurrentValue;
        },
        (t2) =>
        {
        });


        TweenFactory.Tween(right.name, endRight, startRight, 0.2f, TweenScaleFunctions.Linear,
        (t2) =>
        {
            right.transform.localPosition = t2.CurrentValue;
        },
        (t2) =>
        {
            left.SetActive(false);
            right.SetActive(false);

            // If the player died, the walls are hidden and no new wall starts, so the loop waits
            // for ReStart.
            if (!IsPlayerDie)
            {
                // Background changes at 4, 8, 12 points and so on.
                if (Point % 4 == 0)
                {
                    NextColor();
                }
                StartCoroutine(DelayWallStart());
            }
        });
    }

    // 카운터 애니메이션
    IEnumerator CounterAnim(string text)
    {
        // The counter pops from 3× to normal scale in 0.2 s, holds, then after 0.5 s shrinks to 0
        // and vanishes.
        Counter.text = text;
        TweenFactory.Tween(Counter.name, CounterAnimVector[0], CounterAnimVector[1], 0.2f,
            TweenScaleFunctions.QuinticEaseOut,
            (t2) =>
            {
                Counter.rectTransform.localScale = t2.CurrentValue;
            },
            (t2) =>
            {
            });
        yield return new WaitForSeconds(0.5f);
        TweenFactory.Tween(Counter.name, CounterAnimVector[1], CounterAnimVector[2], 0.2f,
            TweenScaleFunctions.QuinticEaseOut,
            (t3) =>
            {
                Counter.rectTransform.localScale = t3.CurrentValue;
            },
            (t3) =>
            {
            });
    }

    IEnumerator SuccessAnim()
    {
        // Setting the flag for one frame and then clearing it gives the Animator a one-shot pulse.
        Player.GetComponent<Animator>().SetBool("success", true);
        yield return null;
        Player.GetComponent<Animator>().SetBool("success", false);
    }

    // 잠시 후 다음 벽 시작
    IEnumerator DelayWallStart()
    {
        // 0.3 s gap between the walls retracting and the next pair appearing.
        yield return new WaitForSeconds(0.3f);
        WallStart();
    }
}
