/*
 * Drives the game's uGUI screens. It finds every panel and widget under the object tagged as the
 * UI root, wires their button, slider and toggle handlers, and swaps between the start,
 * level-select, settings, first-use, pause, in-game and ads panels with DOTween fades and slides.
 * Init must run first: every other method uses the references it caches, and it ends by restoring
 * saved preferences and showing either the start or the first-use panel. Panel swaps chain through
 * completion callbacks, where a Hide method finishes, deactivates its panel, and then its callback
 * calls the next Show. OnUpdate adds run distance on each call, scaled by level and by the
 * speed-stage multiplier that ShowMaxSpeedUI and HideMaxSpeedUI maintain, while game flow goes out
 * through EventSystem broadcasts and calls into PlayerController, LevelManager and CreateLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Framework;
using System.Text;

public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// Duration in seconds of every full show or hide tween; the pause and settings panels use half
    /// of it, 0.25 s.
    /// </summary>
    private readonly float uiShowTime = 0.5f;
    //主面板
    private Transform UIManagerTransform;
    /// <summary>
    /// Full-screen overlay whose raycastTarget is switched on at the start of every Hide method and
    /// off when a Show tween completes, so it receives pointer raycasts for the whole length of a
    /// panel swap.
    /// </summary>
    private Image blackImage;
    private Text tCurrLevel;
    /// <summary>
    /// Animator on the current-level text; OnGameSuccess fires its "animation" trigger when a next
    /// level follows.
    /// </summary>
    private Animator currLevelAnimator;
    //起始面板
    private GameObject StartPanel;
    private Text tNewDistance;
    private Text tMultiple;
    /// <summary>
    /// Slid to x 40 by ShowUnstoppable and to x -270 by HideUnstoppable.
    /// </summary>
    private RectTransform unstoppableRect;
    /// <summary>
    /// Every Image under Unstoppable, including one on that object itself if it has one, since
    /// GetComponentsInChildren includes the object's own components; all of them fade as one group.
    /// </summary>
    private Image[] unstoppableImages;
    private Text tBestDistance;
    private Text tLogo;
    private Text tLogo1;
    private Text moregamestxt;
    private Image moregames;
    private Image iStartBtn;
    private Image iLevelSelect;
    private Image iSetBtn;
    //游戏中面板
    private GameObject GamePanel;
    private Image iPauseBtn;
    /// <summary>
    /// Progress along the current road; OnUpdate writes PlayerController's relative position into
    /// it on each call.
    /// </summary>
    private Slider sLevelSlider;
    private RectTransform rLevelSlider;
    //设置面板
    private GameObject SetPanel;
    /// <summary>
    /// Loaded from the Sensivity preference, and written back only when the settings OK button is
    /// pressed.
    /// </summary>
    private Slider sensivitySlider;
    private Image iGravity;
    private Image iTouch;
    //初次使用面板
    private GameObject FirstUsePanel;
    //暂停面板
    private GameObject PausePanel;
    private Image ipaused;
    private Text tBack;
    private Text tContinue;
    //关卡面板
    private GameObject LevelPanel;
    /// <summary>
    /// Every Image under the level slider, faded in and out together with the level panel.
    /// </summary>
    private Image[] allLevelImage;
    private Text selectText;
    private Text maxLevelText;
    private Image btnOkImage;
    private Slider selectLevelSlider;
    private RectTransform selectLevelRect;
    //广告面板
    private GameObject AdsPanel;
    private Image ads;
    private Text backText;

    /// <summary>
    /// Written from outside but read only here: it scales distance gain in OnUpdate and decides in
    /// OnGameSuccess whether a next level follows. It is separate from
    /// LevelManager.instance.CurrLevel, and this class never writes it.
    /// </summary>
    public int currLevel { private get; set; }
    /// <summary>
    /// Distance multiplier: 1 normally and 1.5 once the third speed stage is reached. Until
    /// LoadPlayerPrefs sets it to 1 it is 0, which would give OnUpdate no gain.
    /// </summary>
    private float atMultiple { get; set; }

    //初始化UI
    public void Init()
    {
        // Every lookup below uses Transform.Find with a fixed child path. A renamed or moved
        // object makes Find return null and the chained GetComponent throw, so the scene hierarchy
        // and these paths must change together.
        UIManagerTransform = GameObject.FindGameObjectWithTag(TagConfig.UIManager).transform;
        blackImage = UIManagerTransform.Find("blackImage").GetComponent<Image>();
        tCurrLevel = UIManagerTransform.Find("CurrLevel").GetComponent<Text>();
        currLevelAnimator = tCurrLevel.GetComponent<Animator>();

        tNewDistance = UIManagerTransform.Find("NewDistanceText").GetComponent<Text>();
        tMultiple = UIManagerTransform.Find("NewDistanceText/multiple").GetComponent<Text>();

        // Replaces the three-slot array from the field initializer with whatever Images sit under
        // MaxSpeed. The speed-stage methods index it alongside the three-entry maxSpeedOffestX, so
        // exactly three Images are expected there.
        maxSpeed = UIManagerTransform.Find("MaxSpeed").GetComponentsInChildren<Image>();

        StartPanel = UIManagerTransform.Find("StartPanel").gameObject;
        tBestDistance = UIManagerTransform.Find("StartPanel/BestDistanceText").GetComponent<Text>();
        tLogo = UIManagerTransform.Find("StartPanel/LogoText").GetComponent<Text>();
        tLogo1 = UIManagerTransform.Find("StartPanel/LogoText1").GetComponent<Text>();
        iStartBtn = UIManagerTransform.Find("StartPanel/StartBtn").GetComponent<Image>();
        iStartBtn.GetComponent<Button>().onClick.AddListener(OnStartClick);
        moregames = UIManagerTransform.Find("StartPanel/moregames").GetComponent<Image>();
        moregames.GetComponent<Button>().onClick.AddListener(OnMoreClick);
        moregamestxt = UIManagerTransform.Find("StartPanel/moregames/txt").GetComponent<Text>();
        iLevelSelect = UIManagerTransform.Find("StartPanel/LevelBtn").GetComponent<Image>();
        // Primes the level panel from current state before showing it. The slider runs up to
        // GameData.maxLevel and starts at the current level, and each label is tinted (1, 0.5,
        // 0.5) when its number equals LevelManager.instance.maxLevel, otherwise white.
        iLevelSelect.GetComponent<Button>().onClick.AddListener(() => {
            SoundManager.instance.Play(SoundManager.instance.Sound_Click);
            selectText.text = "关卡:" + LevelManager.instance.CurrLevel;
            if (LevelManager.instance.CurrLevel == LevelManager.instance.maxLevel)
            {
                selectText.color = new Color(1f, 0.5f, 0.5f);
            }
            else
            {
                selectText.color = Color.white;
            }
            // maxValue is set before value so the current level is not clamped to a smaller
            // earlier maximum. For example, with an old maximum of 5, assigning 8 first would
            // leave the slider at 5. A changed value also fires OnSelectLevelValueChange, which
            // rewrites selectText by the same rule.
            selectLevelSlider.maxValue = GameData.maxLevel;
            selectLevelSlider.value = LevelManager.instance.CurrLevel;
            maxLevelText.text = "关卡:" + GameData.maxLevel;
            if (GameData.maxLevel == LevelManager.instance.maxLevel)
            {
                maxLevelText.color = new Color(1f, 0.5f, 0.5f);
            }
            else
            {
                maxLevelText.color = Color.white;
            }
            // The level panel shows only after the start panel's fade has finished and deactivated
            // it.
            HideStartPanel(delegate { ShowLevelPanel(); });
        });
        unstoppableRect = UIManagerTransform.Find("Unstoppable").GetComponent<RectTransform>();
        unstoppableImages = UIManagerTransform.Find("Unstoppable").GetComponentsInChildren<Image>();
        iSetBtn = UIManagerTransform.Find("StartPanel/SetBtn").GetComponent<Image>();
        iSetBtn.GetComponent<Button>().onClick.AddListener(() => {
            SoundManager.instance.Play(SoundManager.instance.Sound_Click);
            HideStartPanel(delegate { ShowSetPanel(); });
        });

        GamePanel = UIManagerTransform.Find("GamePanel").gameObject;
        iPauseBtn = UIManagerTransform.Find("GamePanel/PauseBtn").GetComponent<Image>();
        iPauseBtn.GetComponent<Button>().onClick.AddListener(OnPauseClick);
        sLevelSlider = UIManagerTransform.Find("GamePanel/LevelSlider").GetComponent<Slider>();
        rLevelSlider = sLevelSlider.GetComponent<RectTransform>();

        SetPanel = UIManagerTransform.Find("SetPanel").gameObject;
        sensivitySlider = UIManagerTransform.Find("SetPanel/Slider").GetComponent<Slider>();
        iGravity = UIManagerTransform.Find("SetPanel/Gravity").GetComponent<Image>();
        // Control types are 1 and 2. The same codes are stored under ControlType and read back in
        // LoadPlayerPrefs, where 0 means none chosen yet.
        iGravity.GetComponent<Button>().onClick.AddListener(() => { OnSetControlChoseClick(1); });
        iTouch = UIManagerTransform.Find("SetPanel/Touch").GetComponent<Image>();
        iTouch.GetComponent<Button>().onClick.AddListener(() => { OnSetControlChoseClick(2); });
        Toggle musicToggle = UIManagerTransform.Find("SetPanel/Music").GetComponent<Toggle>();
        // The Music toggle runs opposite to the preference: isOn is true when isOpenMusic holds
        // anything but 1, and OnMusicChange stores 0 for a checked toggle. The Sound toggle below
        // maps directly.
        musicToggle.isOn = PlayerPrefs.GetInt("isOpenMusic", 1) != 1;
        musicToggle.onValueChanged.AddListener(OnMusicChange);
        Toggle soundToggle = UIManagerTransform.Find("SetPanel/Sound").GetComponent<Toggle>();
        soundToggle.isOn = PlayerPrefs.GetInt("isOpenSound", 1) == 1;
        soundToggle.onValueChanged.AddListener(OnSoundChange);
        UIManagerTransform.Find("SetPanel/okBtn").GetComponent<Button>().onClick.AddListener(OnSetOKClick);

        FirstUsePanel = UIManagerTransform.Find("FirstUsePanel").gameObject;
        // First-use buttons store the choice and go straight to the start panel. The settings
        // highlight for the choice is applied by LoadPlayerPrefs at Init and by
        // OnSetControlChoseClick.
        UIManagerTransform.Find("FirstUsePanel/Gravity").GetComponent<Button>().onClick.AddListener(() => { OnControlChoseClick(1); });
        UIManagerTransform.Find("FirstUsePanel/Touch").GetComponent<Button>().onClick.AddListener(() => { OnControlChoseClick(2); });

        PausePanel = UIManagerTransform.Find("PausePanel").gameObject;
        ipaused = UIManagerTransform.Find("PausePanel/paused").GetComponent<Image>();
        tBack = UIManagerTransform.Find("PausePanel/back").GetComponent<Text>();
        UIManagerTransform.Find("PausePanel/back").GetComponent<Button>().onClick.AddListener(OnBackClick);
        tContinue = UIManagerTransform.Find("PausePanel/continue").GetComponent<Text>();
        UIManagerTransform.Find("PausePanel/continue").GetComponent<Button>().onClick.AddListener(OnContinueClick);

        //广告
        AdsPanel = UIManagerTransform.Find("AdsPanel").gameObject;
        ads = UIManagerTransform.Find("AdsPanel/ads").GetComponent<Image>();
        backText = UIManagerTransform.Find("AdsPanel/backBtn").GetComponent<Text>();
        Button backButton = UIManagerTransform.Find("AdsPanel/backBtn").GetComponent<Button>();
        // Leaving the ads panel waits for its hide tween, then restores the in-game panel and
        // passes the failure on to PlayerController.FailDealWith.
        backButton.onClick.AddListener(() => { HideAdsPanel(delegate
        {
            ShowGamePanel();
            PlayerController.instance.FailDealWith();
        }); });

        //关卡选择
        LevelPanel = UIManagerTransform.Find("LevelPanel").gameObject;
        allLevelImage = UIManagerTransform.Find("LevelPanel/LevelSlider").GetComponentsInChildren<Image>();
        btnOkImage = UIManagerTransform.Find("LevelPanel/okBtn").GetComponent<Image>();
        UIManagerTransform.Find("LevelPanel/okBtn").GetComponent<Button>().onClick.AddListener(OnSelectLevelOK);
        selectLevelSlider = UIManagerTransform.Find("LevelPanel/LevelSlider").GetComponent<Slider>();
        selectLevelSlider.onValueChanged.AddListener(OnSelectLevelValueChange);
        selectLevelRect = UIManagerTransform.Find("LevelPanel/LevelSlider").GetComponent<RectTransform>();
        selectText = UIManagerTransform.Find("LevelPanel/CurrLevel").GetComponent<Text>();
        maxLevelText = UIManagerTransform.Find("LevelPanel/LevelSlider/maxLevel").GetComponent<Text>();

        //读取玩家偏好
        LoadPlayerPrefs();
    }

   
    public void OnUpdate()
    {
        // Gain per call is speed × 0.01 × (1 + currLevel × 0.01) × atMultiple. For example, speed
        // 20 at level 10 in the third speed stage gives 20 × 0.01 × 1.1 × 1.5 = 0.33. The gain is
        // per call, not per second, so the caller's call rate sets how fast distance grows.
        GameData.distance += PlayerController.instance.splineController.Speed * 0.01f * (1 + currLevel * 0.01f) * atMultiple;
        // "f0" rounds to a whole number for display only; the stored distance keeps its fraction.
        tNewDistance.text = GameData.distance.ToString("f0");
        sLevelSlider.value = PlayerController.instance.GetRelativePosition();
    }

    public void ShowUnstoppable()
    {
        // The banner slides in while all its images fade in over the same 0.5 s.
        unstoppableRect.DOAnchorPosX(40, uiShowTime).SetAutoKill();
        for (int i = 0; i < unstoppableImages.Length; i++)
        {
            unstoppableImages[i].DOFade(1, uiShowTime).SetAutoKill();
        }
    }
    public void HideUnstoppable()
    {
        unstoppableRect.DOAnchorPosX(-270, uiShowTime).SetAutoKill();
        for (int i = 0; i < unstoppableImages.Length; i++)
        {
            unstoppableImages[i].DOFade(0, uiShowTime).SetAutoKill();
        }
    }
    public void OnFadeUnstoppableImages()
    {
        for (int i = 0; i < unstoppableImages.Length; i++)
        {
            // Six yoyo loops of 0.3 s fade to 0 and back three times, about 1.8 s of blinking. An
            // even loop count leaves each image at the alpha it started from.
            unstoppableImages[i].DOFade(0f, 0.3f).SetLoops(6, LoopType.Yoyo).SetAutoKill();
        }
    }

    /// <summary>
    /// Confirms the level choice once the level panel has hidden. If the slider differs from the
    /// current level, the player slows to 0 over 0.3 s. After 0.1 s the level, label, road and
    /// skybox change, and after another 0.1 s the player returns to the stay speed and the start
    /// panel comes back.
    /// </summary>
    private void OnSelectLevelOK()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        HideLevelPanel(delegate
        {
            // The float slider value is compared here, while the level itself is set below from
            // its int cast.
            if (selectLevelSlider.value != LevelManager.instance.CurrLevel)
            {
                PlayerController.instance.SlowSpeedChange(0f, 0.3f, delegate
                {

                    // Declared null first so the callback can capture the variable and stop the
                    // timer that invoked it; timer1 below works the same way.
                    TimerObject timer = null;
                    timer = TimerSystem.Start(delegate (object O)
                    {
                        LevelManager.instance.CurrLevel = (int)selectLevelSlider.value;
                        tCurrLevel.text = "关卡:" + (int)selectLevelSlider.value;
                        if (LevelManager.instance.CurrLevel == LevelManager.instance.maxLevel)
                        {
                            tCurrLevel.color = new Color(1f, 0.5f, 0.5f);
                        }
                        else
                        {
                            tCurrLevel.color = Color.white;
                        }
                        // The road and skybox change while the player is held at speed 0, between
                        // the slow-down and the speed-up.
                        PlayerController.instance.SetPlayerRoad(CreateLevel.instance.RandomSpline());
                        CreateLevel.instance.UpdateSkyBox();
                        timer.Stop();
                        TimerObject timer1 = null;
                        timer1 = TimerSystem.Start(delegate (object B)
                        {
                            timer1.Stop();
                            PlayerController.instance.SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, delegate
                            {
                                ShowStartPanel();
                            });
                        }, false, 0.1f);
                    }, false, 0.1f);
                });
            }
            else
            {
                ShowStartPanel();
            }
        });
    }

    /// <summary>
    /// 设置UI历史最大距离文本
    /// </summary>
    private void SetMaxDistanceText(float value)
    {
        // Length = 0 empties the shared builder so it can be reused instead of allocating a new
        // one on each call.
        stringBuilder.Length = 0;
        stringBuilder.Append("最高分:");
        // The int cast truncates rather than rounds, so 123.9 shows as 123, unlike the "f0"
        // rounding used for the current distance.
        stringBuilder.Append(((int)value).ToString());
        tBestDistance.text = stringBuilder.ToString();
    }

    /// <summary>
    /// 暂停按钮点击
    /// </summary>
    private void OnPauseClick()
    {
        // Ignored unless a run is in progress.
        if (!GameData.isStart) return;
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        HideGamePanel();
        ShowPausePanel();
        // Event ids are the enum values' GetHashCode results, so listeners must register with the
        // same key.
        EventSystem.Broadcast(EventDefine.GAME_PAUSE.GetHashCode());
    }

    /// <summary>
    /// 继续按钮点击
    /// </summary>
    private void OnContinueClick()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        // GAME_CONTINUE goes out only after the in-game panel has finished showing.
        HidePausePanel(delegate {
            ShowGamePanel(delegate {
                EventSystem.Broadcast(EventDefine.GAME_CONTINUE.GetHashCode());
            });
        });
    }

    /// <summary>
    /// 返回按钮点击
    /// </summary>
    private void OnBackClick()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        // The pause panel hides without waiting and the level is cleared at once, while GAME_OVER
        // waits until the player has reached the stay speed.
        HidePausePanel();
        CreateLevel.instance.ClearLevel();
        PlayerController.instance.SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, delegate
        {
            EventSystem.Broadcast(EventDefine.GAME_OVER.GetHashCode());
        });
    }

    public void OnGameOver()
    {
        // Shows GameData.maxDistance as it stands; this method does not compare it with the run's
        // distance.
        SetMaxDistanceText(GameData.maxDistance);
        // Every way to a game over starts the next run's speed stages afresh.
        HideMaxSpeedUI(false);
        // The start panel appears only after the in-game panel has hidden and deactivated.
        HideGamePanel(delegate {
            ShowStartPanel();
        });
    }
    public void OnGameSuccess()
    {
        // Hides the run display piece by piece instead of through HideGamePanel, so GamePanel
        // stays active. LevelChangeComplete later returns the distance text and pause button from
        // these parked positions.
        tNewDistance.DOFade(0, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-400, 150), uiShowTime).SetAutoKill();
        iPauseBtn.DOFade(0, uiShowTime).SetAutoKill();
        iPauseBtn.rectTransform.DOAnchorPos(new Vector2(25, 25), uiShowTime).SetAutoKill();
        HideMaxSpeedUI(false);
        HideUnstoppable();

        // Compares the externally set currLevel with LevelManager's maxLevel. Below it, the player
        // stops over 1 s and the level label's animation is triggered; at it, the player drops to
        // the stay speed and the start panel returns.
        if (currLevel != LevelManager.instance.maxLevel)
            PlayerController.instance.SlowSpeedChange(0f, 1f, delegate
            {
                currLevelAnimator.SetTrigger("animation");
            });
        else
            PlayerController.instance.SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, delegate
            {
                ShowStartPanel();
            });

        // Progress is reset at once, before the slow-down finishes.
        sLevelSlider.value = 0;
    }

    /// <summary>
    /// 关卡更改操作
    /// </summary>
    private void OnSelectLevelValueChange(float value)
    {
        // Plays on every value change, including the one caused by setting value when the level
        // panel opens.
        SoundManager.instance.Play(SoundManager.instance.levelSelect);
        levelStringBuilder.Length = 0;
        levelStringBuilder.Append("关卡:");
        levelStringBuilder.Append(value);
        selectText.text = levelStringBuilder.ToString();
        // Same tint rule as the other level labels: (1, 0.5, 0.5) at LevelManager's maxLevel,
        // otherwise white.
        if (value == LevelManager.instance.maxLevel)
        {
            selectText.color = new Color(1f, 0.5f, 0.5f);
        }
        else
        {
            selectText.color = Color.white;
        }
    }

    /// <summary>
    /// 显示关卡面板
    /// </summary>
    private void ShowLevelPanel(Action completeAction = null)
    {
        // Activates the panel first so its tweens are visible. Only selectText's fade carries the
        // completion callback, which is enough because every tween shares uiShowTime and they end
        // together.
        LevelPanel.SetActive(true);
        var tweener = selectText.DOFade(1, uiShowTime).SetAutoKill();
        selectText.rectTransform.DOAnchorPosY(130, uiShowTime).SetAutoKill();
        btnOkImage.DOFade(1, uiShowTime).SetAutoKill();
        btnOkImage.rectTransform.DOAnchorPosY(-177, uiShowTime).SetAutoKill();
        maxLevelText.DOFade(1, uiShowTime).SetAutoKill();
        for (int i = 0; i < allLevelImage.Length; i++)
        {
            allLevelImage[i].DOFade(1, uiShowTime).SetAutoKill();
        }
        selectLevelRect.DOAnchorPosY(0, uiShowTime).SetAutoKill();


        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }
    /// <summary>
    /// 隐藏关卡选择面板
    /// </summary>
    private void HideLevelPanel(Action completeAction = null)
    {
        // Mirrors ShowLevelPanel. The overlay becomes a raycast target first, the pieces fade and
        // move to their hidden offsets, and the panel is deactivated before completeAction runs,
        // so a chained Show starts from a clean state.
        blackImage.raycastTarget = true;
        var tweener = selectText.DOFade(0, uiShowTime).SetAutoKill();
        selectText.rectTransform.DOAnchorPosY(250, uiShowTime).SetAutoKill();
        btnOkImage.DOFade(0, uiShowTime).SetAutoKill();
        btnOkImage.rectTransform.DOAnchorPosY(-250, uiShowTime).SetAutoKill();
        maxLevelText.DOFade(0, uiShowTime).SetAutoKill();
        for (int i = 0; i < allLevelImage.Length; i++)
        {
            allLevelImage[i].DOFade(0, uiShowTime).SetAutoKill();
        }
        selectLevelRect.DOAnchorPosY(-100, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            LevelPanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    private Image[] maxSpeed = new Image[3];
    /// <summary>
    /// Shown x positions of the three speed-stage images, by stage index. HideMaxSpeedUI parks each
    /// one 100 further left, at -640, -560 and -495.
    /// </summary>
    private float[] maxSpeedOffestX = new float[] { -540, -460, -395 };
    /// <summary>
    /// Highest speed stage reached in the current run: -1 for none, up to 2. ShowMaxSpeedUI
    /// advances it and HideMaxSpeedUI(false) resets it.
    /// </summary>
    private int speedIndex = -1;
    /// <summary>
    /// Reused builders for the best-distance and level-select labels, each cleared with Length = 0
    /// before use.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();
    private StringBuilder levelStringBuilder = new StringBuilder();

    /// <summary>
    /// Each call reveals the next stage image. The third call, at index 2, also shows the
    /// Unstoppable banner and the multiplier text and raises atMultiple to 1.5. At most three calls
    /// may come between resets, since index 3 lies past both three-entry arrays.
    /// </summary>
    public void ShowMaxSpeedUI()
    {
        SoundManager.instance.Play(SoundManager.instance.Speed_Up);
        speedIndex++;
        maxSpeed[speedIndex].DOFade(1f, uiShowTime).SetAutoKill();
        maxSpeed[speedIndex].rectTransform.DOAnchorPosX(maxSpeedOffestX[speedIndex], uiShowTime).SetAutoKill();
        if (speedIndex == 2)
        {
            ShowUnstoppable();
            atMultiple = 1.5f;
            tMultiple.DOFade(1f, uiShowTime).SetAutoKill();
            tMultiple.rectTransform.DOAnchorPosY(-210, uiShowTime).SetAutoKill();
        }
    }
    public void OnContinueUI()
    {
        // Re-reveals stages 0 through speedIndex after a pause; with speedIndex -1 the loop does
        // nothing. Unlike ShowMaxSpeedUI, it plays no sound and does not show the Unstoppable
        // banner.
        for (int i = 0; i < speedIndex+1; i++)
        {
            maxSpeed[i].DOFade(1f, uiShowTime).SetAutoKill();
            maxSpeed[i].rectTransform.DOAnchorPosX(maxSpeedOffestX[i], uiShowTime).SetAutoKill();
        }
        if (speedIndex == 2)
        {
            atMultiple = 1.5f;
            tMultiple.DOFade(1f, uiShowTime).SetAutoKill();
            tMultiple.rectTransform.DOAnchorPosY(-210, uiShowTime).SetAutoKill();
        }
    }
    /// <summary>
    /// With isPause true only the visuals hide, so speedIndex and atMultiple survive for
    /// OnContinueUI. With false, the player's speed values and the stage index reset and the
    /// multiplier drops back to 1.
    /// </summary>
    public void HideMaxSpeedUI(bool isPause = false)
    {
        if (!isPause)
        {
            PlayerController.instance.ResetSpeedValue();
            speedIndex = -1;
            atMultiple = 1f;
        }
        tMultiple.DOFade(0, uiShowTime).SetAutoKill();
        tMultiple.rectTransform.DOAnchorPosY(-300, uiShowTime).SetAutoKill();
        for (int i = 0; i < maxSpeed.Length; i++)
        {
            maxSpeed[i].DOFade(0f, uiShowTime).SetAutoKill();
            // Each image parks 100 left of its shown position; for example, stage 0 moves from
            // -540 to -640.
            maxSpeed[i].rectTransform.DOAnchorPosX(maxSpeedOffestX[i] - 100, uiShowTime).SetAutoKill();
        }
    }

    /// <summary>
    /// 显示开始面板
    /// </summary>
    private void ShowStartPanel(Action completeAction = null)
    {
        // Also fades in the root-level current-level and distance texts, which are not children of
        // StartPanel, so they appear with it.
        StartPanel.SetActive(true);
        var tweener = tCurrLevel.DOFade(1, uiShowTime).SetAutoKill();
        tNewDistance.DOFade(1, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-480f, 90f), uiShowTime).SetAutoKill();
        tBestDistance.DOFade(1, uiShowTime).SetAutoKill();
        tBestDistance.rectTransform.DOAnchorPosX(-215, uiShowTime).SetAutoKill();
        tLogo.DOFade(1, uiShowTime).SetAutoKill();
        tLogo1.DOFade(1, uiShowTime).SetAutoKill();
        moregamestxt.DOFade(1, uiShowTime).SetAutoKill();
        moregames.DOFade(1, uiShowTime).SetAutoKill();
        iStartBtn.DOFade(1, uiShowTime).SetAutoKill();
        iStartBtn.rectTransform.DOAnchorPosY(-55, uiShowTime).SetAutoKill();
        iLevelSelect.DOFade(1, uiShowTime).SetAutoKill();
        iLevelSelect.rectTransform.DOAnchorPosX(-200, uiShowTime).SetAutoKill();
        iSetBtn.DOFade(1, uiShowTime).SetAutoKill();
        iSetBtn.rectTransform.DOAnchorPosX(200, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }
    /// <summary>
    /// 隐藏开始面板
    /// </summary>
    private void HideStartPanel(Action completeAction = null)
    {
        // Also fades out the root-level current-level and distance texts; ShowGamePanel or
        // ShowStartPanel brings them back.
        blackImage.raycastTarget = true;
        var tweener = tCurrLevel.DOFade(0, uiShowTime).SetAutoKill();
        tNewDistance.DOFade(0, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-400, 150), uiShowTime).SetAutoKill();
        tBestDistance.DOFade(0, uiShowTime).SetAutoKill();
        tBestDistance.rectTransform.DOAnchorPosX(-150, uiShowTime).SetAutoKill();
        tLogo.DOFade(0, uiShowTime).SetAutoKill();
        tLogo1.DOFade(0, uiShowTime).SetAutoKill();
        moregamestxt.DOFade(0, uiShowTime).SetAutoKill();
        moregames.DOFade(0, uiShowTime).SetAutoKill();
        iStartBtn.DOFade(0, uiShowTime).SetAutoKill();
        iStartBtn.rectTransform.DOAnchorPosY(30, uiShowTime).SetAutoKill();
        iLevelSelect.DOFade(0, uiShowTime).SetAutoKill();
        iLevelSelect.rectTransform.DOAnchorPosX(-250, uiShowTime).SetAutoKill();
        iSetBtn.DOFade(0, uiShowTime).SetAutoKill();
        iSetBtn.rectTransform.DOAnchorPosX(250, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            StartPanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 显示广告面板
    /// </summary>
    /// <param name="completeAction"></param>
    public void ShowAdsPanel(Action completeAction = null)
    {
        // Opened by callers elsewhere; inside this class it closes only through the back button
        // wired in Init.
        AdsPanel.SetActive(true);
        var tweener = ads.DOFade(1, uiShowTime).SetAutoKill();
        ads.rectTransform.DOAnchorPosY(0, uiShowTime).SetAutoKill();
        backText.DOFade(1, uiShowTime).SetAutoKill();
        backText.rectTransform.DOAnchorPosY(-135, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 隐藏广告面板
    /// </summary>
    /// <param name="completeAction"></param>
    public void HideAdsPanel(Action completeAction = null)
    {
        blackImage.raycastTarget = true;
        var tweener = ads.DOFade(0, uiShowTime).SetAutoKill();
        ads.rectTransform.DOAnchorPosY(-150, uiShowTime).SetAutoKill();
        backText.DOFade(0, uiShowTime).SetAutoKill();
        backText.rectTransform.DOAnchorPosY(-285, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            AdsPanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 显示游戏中面板
    /// </summary>
    private void ShowGamePanel(Action completeAction = null)
    {
        // Brings back the pause button, level label, distance text and progress slider. The slider
        // moves to y -30, and HideGamePanel parks it at 30.
        GamePanel.SetActive(true);
        var tweener = iPauseBtn.DOFade(1, uiShowTime).SetAutoKill();
        iPauseBtn.rectTransform.DOAnchorPos(new Vector2(-65f, -65f), uiShowTime).SetAutoKill();
        tCurrLevel.DOFade(1, uiShowTime).SetAutoKill();
        tNewDistance.DOFade(1, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-480f, 90f), uiShowTime).SetAutoKill();
        rLevelSlider.DOAnchorPosY(-30, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }
    /// <summary>
    /// 隐藏游戏中面板
    /// </summary>
    private void HideGamePanel(Action completeAction = null)
    {
        blackImage.raycastTarget = true;
        var tweener = iPauseBtn.DOFade(0, uiShowTime).SetAutoKill();
        iPauseBtn.rectTransform.DOAnchorPos(new Vector2(25f, 25f), uiShowTime).SetAutoKill();
        tNewDistance.DOFade(0, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-400f, 150f), uiShowTime).SetAutoKill();
        tCurrLevel.DOFade(0, uiShowTime).SetAutoKill();
        rLevelSlider.DOAnchorPosY(30, uiShowTime).SetAutoKill();

        tweener.OnComplete(delegate
        {
            GamePanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 显示设置面板
    /// </summary>
    private void ShowSetPanel(Action completeAction = null)
    {
        SetPanel.SetActive(true);
        // The settings panel scales instead of fading, in half the usual time, 0.25 s;
        // HideSetPanel scales it to zero before deactivating it.
        var tweener = SetPanel.transform.DOScale(Vector3.one, uiShowTime*0.5f).SetAutoKill();
        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }
    /// <summary>
    /// 隐藏设置面板
    /// </summary>
    private void HideSetPanel(Action completeAction = null)
    {
        blackImage.raycastTarget = true;
        var tweener = SetPanel.transform.DOScale(Vector3.zero, uiShowTime*0.5f).SetAutoKill();

        tweener.OnComplete(delegate
        {
            SetPanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 显示暂停面板
    /// </summary>
    private void ShowPausePanel(Action completeAction = null)
    {
        PausePanel.SetActive(true);
        // Pause widgets use half the usual duration, 0.25 s, for both showing and hiding.
        var tweener = ipaused.DOFade(1, uiShowTime*0.5f).SetAutoKill();
        ipaused.rectTransform.DOAnchorPosY(100, uiShowTime*0.5f).SetAutoKill();
        tBack.DOFade(1, uiShowTime * 0.5f).SetAutoKill();
        tBack.GetComponent<RectTransform>().DOAnchorPosX(-300, uiShowTime * 0.5f).SetAutoKill();
        tContinue.DOFade(1, uiShowTime * 0.5f).SetAutoKill();
        tContinue.GetComponent<RectTransform>().DOAnchorPosX(300, uiShowTime * 0.5f).SetAutoKill();

        tweener.OnComplete(delegate
        {
            blackImage.raycastTarget = false;
            if (completeAction != null) completeAction();
        });
    }
    /// <summary>
    /// 隐藏暂停面板
    /// </summary>
    private void HidePausePanel(Action completeAction = null)
    {
        blackImage.raycastTarget = true;
        var tweener = ipaused.DOFade(0, uiShowTime * 0.5f).SetAutoKill();
        ipaused.rectTransform.DOAnchorPosY(200, uiShowTime * 0.5f).SetAutoKill();
        tBack.DOFade(0, uiShowTime * 0.5f).SetAutoKill();
        tBack.GetComponent<RectTransform>().DOAnchorPosX(-400, uiShowTime * 0.5f).SetAutoKill();
        tContinue.DOFade(0, uiShowTime * 0.5f).SetAutoKill();
        tContinue.GetComponent<RectTransform>().DOAnchorPosX(400, uiShowTime * 0.5f).SetAutoKill();

        tweener.OnComplete(delegate
        {
            PausePanel.SetActive(false);
            if (completeAction != null) completeAction();
        });
    }

    /// <summary>
    /// 加载玩家偏好设置
    /// </summary>
    private void LoadPlayerPrefs()
    {
        // Gives the multiplier its base value of 1 before any run; the field is 0 until this line.
        atMultiple = 1f;
        tCurrLevel.text = "关卡:" + LevelManager.instance.CurrLevel;
        if (LevelManager.instance.CurrLevel == LevelManager.instance.maxLevel)
        {
            tCurrLevel.color = new Color(1f, 0.5f, 0.5f);
        }
        else
        {
            tCurrLevel.color = Color.white;
        }
        SetMaxDistanceText(GameData.maxDistance);
        tNewDistance.text = GameData.distance.ToString("f0");

        // GetInt returns 0 when ControlType was never saved, so a first launch takes the first-use
        // branch below. Type 1 highlights Gravity and type 2 highlights Touch, with the chosen
        // button at scale 1.2 in white and the other at 0.8 in gray.
        if (PlayerPrefs.GetInt("ControlType") == 1)
        {
            iGravity.transform.localScale = Vector3.one * 1.2f;
            iGravity.color = Color.white;
            iTouch.transform.localScale = Vector3.one * 0.8f;
            iTouch.color = Color.gray;
        }
        else if (PlayerPrefs.GetInt("ControlType") == 2)
        {
            iGravity.transform.localScale = Vector3.one * 0.8f;
            iGravity.color = Color.gray;
            iTouch.transform.localScale = Vector3.one * 1.2f;
            iTouch.color = Color.white;
        }
        // An unsaved Sensivity reads as 0.
        sensivitySlider.value = PlayerPrefs.GetFloat("Sensivity");
        if (PlayerPrefs.GetInt("ControlType") != 0)
        {
            ShowStartPanel();
        }
        else
        {
            // No start-panel tween runs on a first launch, so the overlay is released here and
            // only the first-use panel is active.
            blackImage.raycastTarget = false;
            FirstUsePanel.SetActive(true);
            StartPanel.SetActive(false);
        }
    }

    /// <summary>
    /// 控制类型选择按钮点击
    /// </summary>
    /// <param name="type"></param>
    private void OnControlChoseClick(int type)
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        // Stored both in PlayerPrefs and in GameData, so the running session and later launches
        // read the same type.
        PlayerPrefs.SetInt("ControlType", type);
        GameData.controlType = type;
        ShowStartPanel();
        FirstUsePanel.SetActive(false);
    }

    /// <summary>
    /// Same highlight rule as LoadPlayerPrefs. A type other than 1 or 2 changes no visuals but is
    /// still stored.
    /// </summary>
    private void OnSetControlChoseClick(int type)
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        if (type == 1)
        {
            iGravity.transform.localScale = Vector3.one * 1.2f;
            iGravity.color = Color.white;
            iTouch.transform.localScale = Vector3.one * 0.8f;
            iTouch.color = Color.gray;
        }
        else if (type == 2)
        {
            iGravity.transform.localScale = Vector3.one * 0.8f;
            iGravity.color = Color.gray;
            iTouch.transform.localScale = Vector3.one * 1.2f;
            iTouch.color = Color.white;
        }
        PlayerPrefs.SetInt("ControlType", type);
        GameData.controlType = type;
    }

    private void OnMusicChange(bool value)
    {
        // A checked toggle means music off: isOpenMusic becomes false, 0 is stored, and the BGM
        // stops. Unchecking the toggle stores 1 and starts the BGM again.
        SoundManager.instance.isOpenMusic = !value;
        PlayerPrefs.SetInt("isOpenMusic", value ? 0 : 1);
        if (!value)
        {
            SoundManager.instance.Play(SoundManager.instance.BGM, 1, 0.5f, true);
        }
        else
        {
            SoundManager.instance.StopBGM();
        }
    }

    private void OnSoundChange(bool value)
    {
        // Direct mapping: checked means sound on, stored as 1.
        SoundManager.instance.isOpenSound = value;
        PlayerPrefs.SetInt("isOpenSound", value ? 1 : 0);
    }

    private void OnSetOKClick()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        // Sensitivity is committed only here; moving the slider alone saves nothing.
        GameData.sensivity = sensivitySlider.value;
        PlayerPrefs.SetFloat("Sensivity", GameData.sensivity);
        HideSetPanel(delegate { ShowStartPanel(); });
    }

    public void LevelTextChange()
    {
        // Called from outside when the level advances. It refreshes the level label and its tint,
        // then gives the player a new random road and updates the skybox.
        SoundManager.instance.Play(SoundManager.instance.levelChange);
        tCurrLevel.text = "关卡:" + LevelManager.instance.CurrLevel;
        if (LevelManager.instance.CurrLevel == LevelManager.instance.maxLevel)
        {
            tCurrLevel.color = new Color(1f, 0.5f, 0.5f);
        }
        else
        {
            tCurrLevel.color = Color.white;
        }
        PlayerController.instance.SetPlayerRoad(CreateLevel.instance.RandomSpline());
        CreateLevel.instance.UpdateSkyBox();
    }

    public void LevelChangeComplete()
    {
        // Returns the distance text and pause button from the positions OnGameSuccess parked them
        // at, (-400, 150) and (25, 25), to ShowGamePanel's positions, and broadcasts GAME_START
        // for the next level. OnGameSuccess leaves GamePanel active, so no Show call is made here.
        tNewDistance.text = GameData.distance.ToString("f0");
        EventSystem.Broadcast(EventDefine.GAME_START.GetHashCode());
        tNewDistance.DOFade(1, uiShowTime).SetAutoKill();
        tNewDistance.rectTransform.DOAnchorPos(new Vector2(-480f, 90f), uiShowTime).SetAutoKill();
        iPauseBtn.DOFade(1, uiShowTime).SetAutoKill();
        iPauseBtn.rectTransform.DOAnchorPos(new Vector2(-65f, -65f), uiShowTime).SetAutoKill();
    }
    public void Shine()
    {
        blackImage.raycastTarget = true;
        // Two 0.1 s yoyo loops take the overlay to half alpha and back. raycastTarget is switched
        // on here and stays on until the next Show completes.
        blackImage.DOFade(0.5f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// 开始按钮点击
    /// </summary>
    private void OnStartClick()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        tNewDistance.text = GameData.distance.ToString("f0");
        // GAME_START goes out as soon as the start panel is gone, while the in-game panel is still
        // fading in.
        HideStartPanel(delegate {
            ShowGamePanel();
            EventSystem.Broadcast(EventDefine.GAME_START.GetHashCode());
        });
    }

    /// <summary>
    /// 更多按钮点击
    /// </summary>
    private void OnMoreClick()
    {
        SoundManager.instance.Play(SoundManager.instance.Sound_Click);
        Debug.Log("Config.PLATFORM:Android");
        // Uses Unity's Android JNI bridge, which works only in Android builds. It reads the
        // activity class's static m_instance object and calls the static do_moregames method
        // through it.
        AndroidJavaClass activityClass = new AndroidJavaClass("com.invoker.spaceball.nearme.gamecenter.UnityPlayerActivity");
        AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("m_instance");
        activity.CallStatic("do_moregames");

    }
}
