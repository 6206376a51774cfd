/*
 * Runs the game's top level from one scene component. At Awake it loads saved settings from
 * PlayerPrefs (role unlocks, selected role, high score, guide flag, no-ads flag) and starts the
 * Heyzap and Umeng SDKs. At Start it collects each view's mediator and wires their callbacks to
 * its own handlers. A round goes from OnStartGame through StartGame, gains score through
 * OnGainScore, which raises the enemy level grade and hands out score-gated role gifts, and ends
 * in OnGameOver, which saves the best score, picks the reward or review panel and ads, and opens
 * the game-over view. Returning to the start or shop view plays a transition and moves on through
 * a fixed cycle of weather scenes, while rewarded videos share one handler keyed by
 * rewardVidioType.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Heyzap;

/// <summary>
/// Other code reaches this single scene component through the static instance property. Its public
/// view, scene and effect references must be filled before Awake and Start run, since both use them
/// directly.
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// The integer values double as indices into scenes, so that list must hold one GameObject per
    /// weather in this order. DEFAULT (-1) marks that no scene has been shown yet.
    /// </summary>
    public enum SCENE_TYPE
    {
        DEFAULT         = -1,
        MORNING         = 0,
        YING            = 1,
        DUSK            = 2,
        NIGHT           = 3,
        RAIN            = 4,
        SNOW            = 5,
    }

    /// <summary>
    /// The gameOverType property picks one of these outcomes, and ShowOverView schedules its
    /// follow-up after a round.
    /// </summary>
    public enum GAME_OVER_TYPE
    {
        NONE            = 0,
        PLAY_VIDEO      = 1,
        PICTURE         = 2,
        REVIEW          = 3,
    }

    public enum BonusSource
    {
        ShowVedioForReview          = 4,
    }

    public static string ServiceUrl = "http://service.example/";

    public const string ENVIRONMENT_KEY = "YOUR_DELTADNA_ENVIRONMENT_KEY";
    public const string COLLECT_URL     = "http://collect7289whtsj.deltadna.net/collect/api";
    public const string ENGAGE_URL      = "http://engage7289whtsj.deltadna.net";

    public static string STOP_ANIMATION_NAME = "stop";
    public static string GAME_START_ANIMATION_NAME = "crameZoomInAnimation";
    public static string GAME_OVER_ANIMATION_NAME = "crameZoomOutAnimation";
    public static string CRAME_STOP_SMALL_ANIMATION = "crameStopSmallAnimation";
    public static string CRAME_STOP_BIG_ANIMATION = "crameStopBigAnimation";

    public static string googlePlayLeaderBoardName = "leaderboard_best_score";

    /// <summary>
    /// Tags stored in rewardVidioType before a Heyzap ad is shown, so OnHeyzapAdsVidioPlayOver
    /// knows which reward to grant. The interstitial tag matches none of its cases.
    /// </summary>
    public const string HZ_REVIEW                   = "REVIEW";
    public const string HZ_GOLD_SHOP_GET_GOLDS      = "GOLD_SHOP_GET_GOLDS";
    public const string HZ_GAME_OVER_GET_GOLDS      = "GAME_OVER_GET_GOLDS";
    public const string HZ_INTERSTITIAL_AD          = "HZ_INTERSTITIAL_AD";

    /// <summary>
    /// Holds the tag of the most recently requested ad. It is only ever overwritten, never cleared,
    /// so a completion event reads whatever tag was set last.
    /// </summary>
    public string rewardVidioType = string.Empty;

    public CubeController playerCube;
    public EnemyFactory enemyFactory;

    public GameOverView gameOverView;
    public StartView startView;
    public MainUIView mainUIView;
    public ShopView shopView;
    public GoldShopView goldShopView;
    public SettingView settingView;
    public RewardView rewardView;
    public NewPlayerGuideView guideView;
    public EditLevelView editLevelView;

    public UILabel versionLabel;
    public UILabel logLabel;

    /// <summary>
    /// Indexed by (int)SCENE_TYPE in SetScene, so entry i is the scene object for the type whose
    /// value is i.
    /// </summary>
    public List<GameObject> scenes;
    public MeshRenderer sceneBackgroundMesh;
    public Light scenelight;

    public GameOverMediator gameOverMediator;
    public StartMediator startMediator;
    public MainUIMediator mainUIMediator;
    public ShopMediator shopMediator;
    public GoldShopMediator goldShopMediator;
    public SettingMediator settingMediator;
    public RewardMediator rewardMediator;
    public NewPlayerGuideMediator guideMediator;
    public EditLevelMediator editLevelMediator;

    public GameObject rainEffect;
    public GameObject snowEffect;
    
    public PlayerModelVo currentSelectRole;

    private bool _isInitScene = true;
    private string[] sceneMaterialsRootPaths = new string[] { "默认", "下雨", "黄昏", "夜晚", "阴天", "下雪" };
    /// <summary>
    /// Cycle of 27 scene types walked by OnOverReturnView, one step each time the player leaves the
    /// game-over view. After the last entry it wraps back to the first.
    /// </summary>
    private SCENE_TYPE[] sceneIndexs = new SCENE_TYPE[] { 
        SCENE_TYPE.MORNING, SCENE_TYPE.YING, SCENE_TYPE.DUSK, SCENE_TYPE.DUSK, SCENE_TYPE.NIGHT, SCENE_TYPE.RAIN, SCENE_TYPE.SNOW,
        SCENE_TYPE.SNOW, SCENE_TYPE.SNOW, SCENE_TYPE.DUSK, SCENE_TYPE.DUSK, SCENE_TYPE.NIGHT, SCENE_TYPE.RAIN, SCENE_TYPE.YING,
        SCENE_TYPE.MORNING,SCENE_TYPE.MORNING, SCENE_TYPE.DUSK, SCENE_TYPE.DUSK, SCENE_TYPE.RAIN, SCENE_TYPE.NIGHT, SCENE_TYPE.SNOW,
        SCENE_TYPE.MORNING, SCENE_TYPE.YING, SCENE_TYPE.DUSK, SCENE_TYPE.DUSK, SCENE_TYPE.NIGHT, SCENE_TYPE.NIGHT
    };

    /// <summary>
    /// Starts at DEFAULT so the first SetScene call has no previous scene object to deactivate.
    /// </summary>
    private SCENE_TYPE currentSceneType = SCENE_TYPE.DEFAULT;
    
    /// <summary>
    /// State for the repeating tick started by TickInv. _cancelTickInv stops TickAction from
    /// rescheduling itself.
    /// </summary>
    private Action _tickAction;
    private bool _cancelTickInv = false;
    /// <summary>
    /// Position in sceneIndexs of the next scene to switch to when leaving the game-over view.
    /// </summary>
    private int sceneIndex = 0;

    //sceneEdit
    private GameObject _sceneSource;
    private GameObject _scenebackground;
    public static int oldVersion = 0;
    private int version = 1;

    // is GameIn
    private bool _isPlayingGame = false;
    private bool IsInterstisialsAdReady = false;

    /// <summary>
    /// Counts rounds started in this session and is used only to label the Umeng start and finish
    /// events.
    /// </summary>
    private int startGameIndex = 0;

    //guide
    public bool _needGuide = true;

    /// <summary>
    /// Role catalogue filled by initRoleInfos in Awake. Every lookup by id is a linear scan over
    /// it, and the unlock state is kept on its entries.
    /// </summary>
    public List<PlayerModelVo> roleModels = new List<PlayerModelVo>();
    
    public int rolePatTotalCount = 0;
    /// <summary>
    /// Running total raised by GainRolePat and exposed read-only through rolePatCount. It is not
    /// written to PlayerPrefs here.
    /// </summary>
    private int _rolePatCount = 0;
    public int rolePatCount
    {
        get
        {
            return _rolePatCount;
        }
    }

    /// <summary>
    /// Loaded from the highScore key in Awake and raised in ShowOverView when a round beats it.
    /// </summary>
    public int bestScore = 0;
    /// <summary>
    /// One-shot callback for the next finished screenshot. GetScreenshot clears it after calling
    /// it.
    /// </summary>
    private Action _sreenshotCallBack;
    public Texture2D screenshot;
    public const string leaderBoardId = "com.melvifen.whatsjumping.leaderboard.score";

    public AudioSource backgroundMusicEffect;
    public CameraFollow cameraFollow;

    public AnimationEvent flashLightAnimation;

    /// <summary>
    /// Counts game overs for IsShowGoogleAds, cycling 1, 2, then back to 0 on the third.
    /// </summary>
    private int adsIndex = 0;

    private GAME_OVER_TYPE prevType;

    private static Main _instance;
    /// <summary>
    /// Start overwrites the backing field with this GameObject's own component, so code reading
    /// instance after Start gets the scene object.
    /// </summary>
    public static Main instance
    {
        get
        {
            if (_instance == null)
                _instance = new Main();
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Order matters: initRoleInfos must fill roleModels before the saved unlock string and the
    /// selected role are applied to entries by id. InitGuideInfo and InitAdsInfo assign through the
    /// needGuide and isNoAds setters, so both values are saved again on every launch. The isNoAds
    /// setter also touches shopView and the banner.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;

        StringUtil.InitStringData();

        initRoleInfos();
        initRoleUnlockInfo();

        initCurrentPlayerRoleInfo();
        
        InitHighScore();

        InitGuideInfo();

        InitAdsInfo();
        
        InitHeyzapAds();

        InitYouMeng();
    }

    private void InitGooglePlay()
    { 
    }
    
    /// <summary>
    /// Hides the ranking, recording, restore, rate, share-video, purchase and video-reward controls
    /// and swaps the random-unlock button sprites. Setting isNoAds here also saves the no-ads flag
    /// and hides the banner.
    /// </summary>
    private void InitPayAndroidUI()
    {
        startView.rankingIcon.SetActive(false);
        startView.rankingButton.SetActive(false);
        startView.everyPlayButton.SetActive(false);
        settingView.restoreButton.SetActive(false);
        gameOverView.rateButton.SetActive(false);
        gameOverView.shareVidoeButton.SetActive(false);
        isNoAds = true;
        shopView.openPayButton.SetActive(false);
        shopView.randomUnlockRoleButton.GetComponent<UIButton>().normalSprite = "100随机解锁1";
        shopView.randomUnlockRoleButton.GetComponent<UIButton>().pressedSprite = "100随机解锁2";
        goldShopView.playVideoButton.SetActive(false);
        goldShopView.playVideoPlant.SetActive(false);
        rewardView.payAndroidIcon.SetActive(true);
    }
    
    private void OnApplicationQuit()
    { 
    }
    
    /// <summary>
    /// Starts Umeng analytics, which the Umeng.GA calls elsewhere in this class report to.
    /// </summary>
    private void InitYouMeng()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY","MelviFen_GooglePlay");
    }
    
    private void OnReadyForRecording(bool enabled)
    {
        if (enabled == true)
        {
            Debug.Log("####################");
        }
        else
        {
            Debug.Log("%%%%%%%%%%%%%%%%%");
        }
    }

    /// <summary>
    /// A missing key counts as ads enabled. Assigning through the setter saves the value and shows
    /// or hides the banner and the no-ads button to match.
    /// </summary>
    private void InitAdsInfo()
    {
        if (PlayerPrefs.HasKey("noAds1"))
        {
            int noAdsValue = PlayerPrefs.GetInt("noAds1");
            isNoAds = noAdsValue == 0 ? false : true;

        }
        else
        {
            isNoAds = false;
        }
    }

    /// <summary>
    /// A first launch has no isGuide3 key and so starts in guide mode. Any stored nonzero value
    /// also means guide mode.
    /// </summary>
    private void InitGuideInfo()
    {
        if (PlayerPrefs.HasKey("isGuide3"))
        {
            int guideValue = PlayerPrefs.GetInt("isGuide3");
            needGuide = guideValue == 0 ? false : true;

        }
        else
        {
            needGuide = true;
        }
    }

    /// <summary>
    /// Registers OnHeyzapAdsVidioPlayOver as the display listener for rewarded videos and
    /// prefetches one so it can be shown later.
    /// </summary>
    private void InitHeyzapAds()
    { 
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
        HZIncentivizedAd.SetDisplayListener(OnHeyzapAdsVidioPlayOver);
        HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Called for rewarded-video display events, and only the completion state grants anything. The
    /// reward follows rewardVidioType: a review continues the round with its score kept, a
    /// game-over video gives 30 gold, and a gold-shop video gives 15. Each gold reward is logged as
    /// a Umeng bonus and shown as a tip.
    /// </summary>
    private void OnHeyzapAdsVidioPlayOver(string adState, string adTag)
    {
        if (adState != "incentivized_result_complete")
            return;

        switch (rewardVidioType)
        {
            case HZ_REVIEW:
                Review();
                break;
            case HZ_GAME_OVER_GET_GOLDS:
                int gameOverGolds = 30;
                Umeng.GA.Bonus(gameOverGolds, Umeng.GA.BonusSource.Source3);
                mainUIMediator.PlushGold(gameOverGolds);
                rewardMediator.ShowAddGoldsTips(gameOverGolds);
                break;
            case HZ_GOLD_SHOP_GET_GOLDS:
                int goldShopGolds = 15;
                Umeng.GA.Bonus(goldShopGolds, Umeng.GA.BonusSource.Source4);
                mainUIMediator.PlushGold(goldShopGolds);
                rewardMediator.ShowAddGoldsTips(goldShopGolds);
                break;
        }
    }
    
    /// <summary>
    /// Passing true to StartGame keeps the current score and level index, so the player continues
    /// the round that just ended. It also marks the round as reviewed, so the next game over cannot
    /// offer another review.
    /// </summary>
    private void Review()
    {
        Umeng.GA.Bonus("review", 1, 0, Umeng.GA.BonusSource.Source2);
        StartGame(true);
    }

    private bool isReviewed = false;

    /// <summary>
    /// Runs after every Awake, so the views already exist. Each view initialised here has init
    /// called before its mediator is read. init() must come last because it assigns callbacks on
    /// those mediators. InitGooglePlay is deferred by one second through Invoke.
    /// </summary>
    private void Start()
    {
        _instance = gameObject.GetComponent<Main>();
        instance = _instance;

        gameOverView.init();
        gameOverMediator = gameOverView.mediator;
        startMediator = startView.mediator;
        mainUIMediator = mainUIView.mediator;
        shopView.init();
        shopMediator = shopView.mediator;
        goldShopView.init();
        goldShopMediator = goldShopView.mediator;
        settingView.init();
        settingMediator = settingView.mediator;
        rewardView.init();
        rewardMediator = rewardView.mediator;
        guideView.init();
        guideMediator = guideView.mediator;
        editLevelView.init();
        editLevelMediator = editLevelView.mediator;

        init();
        
        AudioManager.instance.PlayStartSourd();

        Invoke("InitGooglePlay", 1f);

        if (IsShowCrossAds())
        {
            ShowCrossAds();
        }
    }

    private void ShowCrossAds()
    {
    }

    /// <summary>
    /// Counts launches under startTimes. Launch 1 stores 1, and launches 2 to 4 raise it to 2, 3
    /// and 4, all returning false. From launch 5 the stored 4 is above 3, so it returns true
    /// without writing again.
    /// </summary>
    private bool IsShowCrossAds()
    {
        if (PlayerPrefs.HasKey("startTimes"))
        {
            int startTimes = PlayerPrefs.GetInt("startTimes");

            if (startTimes > 3)
            {
                return true;
            }
            else
            {
                startTimes++;
                PlayerPrefs.SetInt("startTimes", startTimes);
                return false;
            }
        }
        else
        {
            PlayerPrefs.SetInt("startTimes", 1);
            return false;
        }
    }

    /// <summary>
    /// Setting the flag first stops a TickAction already running from rescheduling itself;
    /// CancelInvoke then drops any pending call.
    /// </summary>
    public void CancelTickInv()
    {
        _cancelTickInv = true;
        CancelInvoke("TickAction");  
    }
    
    /// <summary>
    /// Runs tickAction once after waitTime and then about every 0.05 seconds until CancelTickInv is
    /// called. A new call replaces both the action and any pending tick.
    /// </summary>
    public void TickInv(Action tickAction, float waitTime)
    {
        _cancelTickInv = false;
        _tickAction = tickAction;
        CancelInvoke("TickAction");
        Invoke("TickAction", waitTime);
    }

    /// <summary>
    /// Reschedules before running the action, so an action that calls CancelTickInv still cancels
    /// the call just queued.
    /// </summary>
    void TickAction()
    {
        if (!_cancelTickInv)    
            Invoke("TickAction", 0.05f);
        _tickAction();
    }
    
    /// <summary>
    /// The first entry, id 8866, is the random-unlock item and is skipped by lockedRoleIds. Entries
    /// with a needScore are granted as gifts in OnGainScore once a round's score reaches it. Those
    /// entries are listed in ascending needScore order (15 up to 588), which matters because that
    /// loop stops at its first match.
    /// </summary>
    private void initRoleInfos() 
    {
        int price = 200;
        roleModels.Add(ParshRoleVo(8866, "random unlock", price, "roleGift", "down", "hit"));

        roleModels.Add(ParshRoleVo(14, "alien dog", 0, "ufo3", "down", "hit"));
        roleModels.Add(ParshRoleVo(2, "pig", 400, "piga1", "down", "hit"));
        roleModels.Add(ParshRoleVo(6, "chicken", 400, "check2", "down", "hit"));
        roleModels.Add(ParshRoleVo(21, "fork", 400, "chaZi", "fork", "hit"));
        roleModels.Add(ParshRoleVo(27, "plunger", 400, "maTongSai", "plunger", "hit"));
        roleModels.Add(ParshRoleVo(152, "plunger2", 400, "maTongSai2", "plunger", "hit"));
        roleModels.Add(ParshRoleVo(4, "dog", 0, "dog", "down", "hit", 15));
        roleModels.Add(ParshRoleVo(110, "phone", 0, "phone1", "phone", "hit", 30));
        roleModels.Add(ParshRoleVo(100, "pop can", 400, "popCan", "popCan", "hit", 50));
        roleModels.Add(ParshRoleVo(116, "bowlingpin", 600, "bowlingPin", "down", "hit", 70));
        roleModels.Add(ParshRoleVo(112, "spanner", 0, "spanner", "down", "hit", 90));
        roleModels.Add(ParshRoleVo(26, "scream bird", 0, "jumpBird", "down", "hit", 128));
        roleModels.Add(ParshRoleVo(160, "mahjong", 600, "mahjong2", "mahjong", "hit", 168));      
        roleModels.Add(ParshRoleVo(200, "billiard1", 600, "taiQiu1", "down", "hit", 198));  
        roleModels.Add(ParshRoleVo(159, "chess2", 800, "chess2", "down", "hit", 238));       
        roleModels.Add(ParshRoleVo(15, "yellow-man", 800, "yellowMan", "down", "hit", 288)); 
        roleModels.Add(ParshRoleVo(20, "king kong", 1000, "jinGang", "down", "hit", 388));   
        roleModels.Add(ParshRoleVo(28, "jump", 800, "jump", "darts_jump", "hit", 588)); 
        roleModels.Add(ParshRoleVo(102, "watermelon", 400, "watermelon", "watermelon", "hit"));  
        roleModels.Add(ParshRoleVo(7, "jump bug", 400, "maZa", "down", "hit"));          
        roleModels.Add(ParshRoleVo(9, "sheep", 400, "sheep", "down", "hit"));            
        roleModels.Add(ParshRoleVo(23, "monkey", 400, "mokey", "down", "hit"));           
        roleModels.Add(ParshRoleVo(101, "paper plant", 400, "paperPlant", "paperPlant", "hit")); 
        roleModels.Add(ParshRoleVo(103, "kitchen knife", 400, "kitchenKnife", "kitchenKnife", "hit")); 
        roleModels.Add(ParshRoleVo(201, "billiard5", 600, "taiQiu2", "down", "hit"));    
        roleModels.Add(ParshRoleVo(202, "billiard8", 600, "taiQiu3", "down", "hit"));    
        roleModels.Add(ParshRoleVo(203, "billiard9", 600, "taiQiu4", "down", "hit"));    
        roleModels.Add(ParshRoleVo(204, "billiard10", 600, "taiQiu5", "down", "hit"));   
        roleModels.Add(ParshRoleVo(205, "dice", 600, "saizi", "mahjong", "hit"));      
        roleModels.Add(ParshRoleVo(153, "paper plant2", 600, "paperPlant2", "paperPlant", "hit"));  
        roleModels.Add(ParshRoleVo(115, "chicken", 600, "check", "down", "hit"));        
        roleModels.Add(ParshRoleVo(5, "biddy", 600, "check3", "biddy", "hit"));           
        roleModels.Add(ParshRoleVo(8, "frog", 600, "qingWa", "down", "hit"));             
        roleModels.Add(ParshRoleVo(104, "stool", 600, "stool", "woodCar", "hit")); 
        roleModels.Add(ParshRoleVo(105, "darts", 600, "darts", "darts_jump", "hit")); 
        roleModels.Add(ParshRoleVo(150, "darts", 600, "darts2", "darts_jump", "hit")); 
        roleModels.Add(ParshRoleVo(106, "mahjong", 600, "mahjong", "mahjong", "hit")); 
        roleModels.Add(ParshRoleVo(206, "mahjong", 400, "mahjong3", "mahjong", "hit")); 
        roleModels.Add(ParshRoleVo(16, "penguin", 600, "qiE", "down", "hit"));           
        roleModels.Add(ParshRoleVo(151, "glasses", 600, "glasses", "down", "hit"));   
        roleModels.Add(ParshRoleVo(154, "spade", 600, "poker", "paperPlant", "hit")); 
        roleModels.Add(ParshRoleVo(155, "heart", 600, "poker2", "paperPlant", "hit"));
        roleModels.Add(ParshRoleVo(156, "club", 600, "poker3", "paperPlant", "hit")); 
        roleModels.Add(ParshRoleVo(157, "diamond", 800, "poker4", "paperPlant", "hit"));
        roleModels.Add(ParshRoleVo(158, "chess", 800, "chess", "down", "hit"));          
        roleModels.Add(ParshRoleVo(17, "penguin baby", 800, "xiaoQiE", "down", "hit"));  
        roleModels.Add(ParshRoleVo(24, "pink monkey", 800, "mokeyDown", "down", "hit")); 
        roleModels.Add(ParshRoleVo(11, "PC man", 800, "pc", "pc_no_9", "hit"));            
        roleModels.Add(ParshRoleVo(107, "dumbbell", 800, "dumbbell", "dumbbell_hammer", "hit")); 
        roleModels.Add(ParshRoleVo(108, "suitcase", 800, "suitcase", "suitcase", "hit")); 
        roleModels.Add(ParshRoleVo(114, "lamb", 800, "lamb", "down", "hit"));            
        roleModels.Add(ParshRoleVo(1, "box", 800, "jun", "down", "hit"));                
        roleModels.Add(ParshRoleVo(3, "pirate pig", 800, "piga2", "down", "hit"));       
        roleModels.Add(ParshRoleVo(29, "rock", 800, "rock", "down", "hit"));             
        roleModels.Add(ParshRoleVo(111, "Scooter", 1000, "woodCar", "woodCar", "hit"));   
        roleModels.Add(ParshRoleVo(19, "idog", 1000, "machineDog", "machineDog", "hit")); 
        roleModels.Add(ParshRoleVo(12, "ET", 1000, "ufo", "down", "hit"));               
        roleModels.Add(ParshRoleVo(25, "mystery", 1000, "miMan", "mystery", "hit"));     
        roleModels.Add(ParshRoleVo(109, "thunder hammer", 1000, "thunderHammer", "dumbbell_hammer", "hit")); 
        roleModels.Add(ParshRoleVo(113, "phone", 1000, "phone2", "phone", "hit")); 
        roleModels.Add(ParshRoleVo(180, "phone", 1000, "phone3", "phone", "hit"));
        roleModels.Add(ParshRoleVo(181, "phone", 1000, "phone4", "phone", "hit")); 
    }

    /// <summary>
    /// Builds one catalogue entry. Every role gets the darts_jump double-jump sound. A needScore of
    /// 0 marks a role that OnGainScore never gifts and that lockedRoleIds can list.
    /// </summary>
    private PlayerModelVo ParshRoleVo(int id, string name, int price, string modelName, string jumpSound, string hitSound, int needScore = 0) 
    {
        PlayerModelVo vo = new PlayerModelVo();
        vo.id = id;
        vo.roleName = name;
        vo.price = price;
        vo.modelResoundName = modelName;
        vo.jumpSound = jumpSound;
        vo.doubleJumpSound = "darts_jump";
        vo.hitSound = hitSound;
        vo.needScore = needScore;
        return vo;
    }

    /// <summary>
    /// Wires the player and mediator callbacks, prepares the enemy pool, shows the MORNING scene
    /// and opens the start view. The initial level grade is 0 in guide mode and 1 otherwise, the
    /// same values StartGame sets.
    /// </summary>
    private void init() 
    {
        playerCube.RoleOverCallback = OnGameOver;
        playerCube.GainScoreCallback = OnGainScore;

        startMediator.startGameCallBack = OnStartGame;
        gameOverMediator.openStartViewCallBack = OnOverReturnStartView;
        gameOverMediator.startGameCallBack = OnStartGame;
        shopMediator.openStartViewCallBack = OnReturnStartView;
        shopMediator.startGameCallBack = OnStartGame;
        
        enemyFactory.InitObjectPool();
        
        EnemyManager.InitAllEnemys();
        SetScene(SCENE_TYPE.MORNING);
        enemyFactory.SetLevelGrade(needGuide ? 0 : 1);
        playerCube.ResetInit();
        OnOpenStartView();
        HZIncentivizedAd.Fetch();
    }

    private void OnOverReturnStartView()
    {
        OnOverReturnView();
    }

    public void OnOverReturnShopView()
    {
        OnOverReturnView(false);
    }

    //gameOverOver menu
    private void OnOverReturnView(bool isStartView = true) 
    {
        // Runs only after the background transition animation finishes, so the scene swap happens
        // behind it. The first return uses entry 0 (MORNING), which SetScene ignores because init
        // already set MORNING. After entry 26 the index wraps to 0.
        EventDelegate.Callback callback = () => {
            SCENE_TYPE type = sceneIndexs[sceneIndex];
            SetScene(type);
            if (sceneIndex == sceneIndexs.Length - 1)
            {
                sceneIndex = 0;
            }
            else
            {
                sceneIndex++;
            }
            rewardMediator.Close();
            if (isStartView)
                OnReturnStartView();
            else
                OnReturnShopView();
        };
        mainUIMediator.PlayTransformBackgroundAnimation(callback);
    }

    /// <summary>
    /// A missing highScore key leaves the best score at 0.
    /// </summary>
    private void InitHighScore()
    {
        if (PlayerPrefs.HasKey("highScore"))
        {
            bestScore = PlayerPrefs.GetInt("highScore");
        }
        else
        {
            bestScore = 0;
        }
    }

    /// <summary>
    /// Gold is kept in the main UI mediator; this property only forwards reads and writes to it.
    /// </summary>
    public int totalGold
    {
        get {
            return mainUIMediator.GetGoldCount();
        }
        set {
            mainUIMediator.SetGold(value);
        }
    }

    /// <summary>
    /// Returns early when the type is unchanged, so music and effects restart only on a real
    /// change. Otherwise it hides the previous scene object, shows the new one by enum index, and
    /// turns off both weather effects. It then resets the music pitch to 1 and applies the
    /// per-scene light colour, background loop, pitch (0.5 for DUSK), weather effect and lightning.
    /// For example, RAIN turns on rainEffect, tints the light to (115, 103, 255) and starts
    /// lightning, while MORNING leaves every effect off.
    /// </summary>
    private void SetScene(SCENE_TYPE type)
    {
        if (currentSceneType.Equals(type))
            return;

        if (currentSceneType != SCENE_TYPE.DEFAULT)
        { 
            int curTypeIndex = (int)currentSceneType;
            scenes[curTypeIndex].SetActive(false);
        }
        currentSceneType = type;
        int index = (int)type;
        scenes[index].SetActive(true);
        
        startMediator.ChangeBackgroundMusicBy(type);

        rainEffect.SetActive(false);
        snowEffect.SetActive(false);

        instance.backgroundMusicEffect.pitch = 1f;

        switch (type)
        {
            case SCENE_TYPE.DUSK:
                scenelight.color = Color.white;
                AudioManager.instance.PlayBackgroundEffect("normalBg");
                instance.backgroundMusicEffect.pitch = 0.5f;
                HideFlashLight();
                break;
            case SCENE_TYPE.MORNING:

                scenelight.color = Color.white;
                AudioManager.instance.PlayBackgroundEffect("normalBg");
                HideFlashLight();
                break;
            case SCENE_TYPE.SNOW:

                scenelight.color = Color.white;
                AudioManager.instance.PlayBackgroundEffect("normalBg");
                snowEffect.SetActive(true);
                HideFlashLight();
                break;
            case SCENE_TYPE.NIGHT:
                scenelight.color = new Color(115f/255f, 103f/255f, 1f);
                AudioManager.instance.PlayBackgroundEffect("nightBg");
                HideFlashLight();
                break;
            case SCENE_TYPE.YING:
                scenelight.color = Color.white;
                rainEffect.SetActive(true);
                AudioManager.instance.PlayBackgroundEffect("rainBg");
                ActivateFlashLight();
                break;
            case SCENE_TYPE.RAIN:
                rainEffect.SetActive(true);
                scenelight.color = new Color(115f / 255f, 103f / 255f, 1f);
                AudioManager.instance.PlayBackgroundEffect("rainBg");
                ActivateFlashLight();
                break;
        }
    }

    // flashLight
    private void ActivateFlashLight()
    {
        // Enables the animator and schedules the first flash 3 seconds later. Cancelling first
        // keeps two flash chains from running when one rainy scene follows another.
        flashLightAnimation.gameObject.SetActive(true);
        flashLightAnimation.animator.enabled = true;
        CancelInvoke("PlayFlashLight");
        Invoke("PlayFlashLight", 3f);
    }

    /// <summary>
    /// Each flash schedules the next one 10 seconds later, but only while the flash object is
    /// active. HideFlashLight deactivates the object and cancels the pending invoke, which ends the
    /// chain.
    /// </summary>
    private void PlayFlashLight()
    {
        flashLightAnimation.Play();
        flashLightAnimation.animator.Play("state", 0, 0f);
        if (flashLightAnimation.gameObject.activeSelf)
        {
            CancelInvoke("PlayFlashLight");
            Invoke("PlayFlashLight", 10f);
        }
    }

    private void HideFlashLight()
    {
        CancelInvoke("PlayFlashLight");
        flashLightAnimation.gameObject.SetActive(false);
        if(flashLightAnimation.animator != null)
            flashLightAnimation.animator.enabled = false;
    }

    /// <summary>
    /// First step of a three-step load chain. The stored old version string is parsed, and a
    /// non-numeric value leaves oldVersion at 0. It then requests the current version file with
    /// LoadVersionOver as its callback.
    /// </summary>
    private void LoadOldVersionOver(object obj)
    {
        if (obj != null)
        {
            int.TryParse((string)obj, out oldVersion);
        }
        else
        {
            oldVersion = 0;
        }
        AssetsLoader.instance.load("/gameAsset/", "version", 0, 0, LoadVersionOver, true);
    }

    /// <summary>
    /// Falls back to oldVersion when the version file is missing, then loads the level table with
    /// both numbers and ends in LevelTabelLoadOver. For example, a missing version with oldVersion
    /// 3 requests level 3 against old version 3.
    /// </summary>
    private void LoadVersionOver(object obj)
    {
        if (obj != null)
        {
            version = int.Parse(obj as string);
            AssetsLoader.instance.ShowLog("goodVersion" + version);
        }
        else
        {
            version = oldVersion;       
            AssetsLoader.instance.ShowLog("MissVersion" + version);
        }
        AssetsLoader.instance.load("/gameAsset/", "level", version, oldVersion, LevelTabelLoadOver, false);
    }

    /// <summary>
    /// Last step of the load chain: shows the version on the label and logs the loader's result.
    /// </summary>
    private void LevelTabelLoadOver(object obj)
    {
        versionLabel.text = string.Format("beta:{0}", version);
        AssetsLoader.instance.ShowLog(obj.ToString());
        Debug.Log(obj.ToString());
    }

    //startAnimations
    private void PlayStartAnimation()
    {
        PlayMainUIStartAnimation();
    }
    
    private void PlayMainUIStartAnimation()
    { 
    }

    //overAnimations
    private void PlayOverAnimation()
    {
        PlayMainUIOverAnimation();
    }
    
    private void PlayMainUIOverAnimation()
    { 
    }
    
    /// <summary>
    /// In guide mode the score is left untouched. Otherwise score already includes value after
    /// PlushScore, so score - value is the previous score. The grade rises to 2 above 19, 3 above
    /// 35, 4 above 40 and 5 above 60, and this method never lowers it.
    /// </summary>
    private void OnGainScore(int value)
    {
        if (needGuide)
            return;

        mainUIMediator.PlushScore(value);
        if (score > 60)
        {
            enemyFactory.SetLevelGrade(5);
        }
        else if (score > 40)
        {
            enemyFactory.SetLevelGrade(4);
        }
        else if (score > 35)
        {
            enemyFactory.SetLevelGrade(3);
        }
        else if (score > 19)
        {
            enemyFactory.SetLevelGrade(2);
        }

        // A gift is granted when this gain crosses a role's needScore. For example, with a
        // previous score of 14 and a value of 2, the new score 16 crosses the dog's 15 (14 < 15
        // and 16 >= 15), so its id goes to AddRoleGiftBy. The break limits each gain to one gift,
        // the lowest threshold crossed.
        for (int i = 0; i < instance.roleModels.Count; i++)
        {
            PlayerModelVo roleVO = instance.roleModels[i];

            if (roleVO.needScore == 0)
                continue;

            if (score - value < roleVO.needScore && score >= roleVO.needScore)
            {
                enemyFactory.AddRoleGiftBy(roleVO.id);
                break;
            }
        }
    }

    /// <summary>
    /// The main UI mediator holds the current round score; OnGainScore and the level-progress bar
    /// read it from there.
    /// </summary>
    public int score
    {
        get {
            return mainUIMediator.GetScore();
        }
    }

    private void OnOpenStartView() 
    {
        startMediator.ShowView(true);
    }

    private void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }

    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }

    /// <summary>
    /// Forces a garbage collection, resets the player and clears the enemies before showing the
    /// start view. It also prefetches a rewarded video for the next game over.
    /// </summary>
    public void OnReturnStartView()
    {
        System.GC.Collect();
        mainUIMediator.HideLevelText();
        playerCube.ResetInit();
        enemyFactory.ClearEnemys();
        startMediator.ShowView(true);
        HZIncentivizedAd.Fetch();
    }
    
    /// <summary>
    /// Closes the game-over view and resets the round like OnReturnStartView, but also hides the
    /// player object before opening the shop.
    /// </summary>
    public void OnReturnShopView()
    {
        gameOverMediator.Close();
        playerCube.ResetInit();
        enemyFactory.ClearEnemys();
        playerCube.gameObject.SetActive(false);
        shopMediator.ShowView();
    }

    private void OnStartGame() 
    {
        HZIncentivizedAd.Fetch();
        StartGame();
    }

    //startGame
    private void StartGame(bool isReview = false) 
    {
        // isReviewed is cleared on every normal start, so each new round can be offered one
        // review.
        PlayStartAnimation();
        isReviewed = isReview;
        mainUIMediator.ShowScore();
        // A normal start resets the level index, the score and the grade; in guide mode the grade
        // is 0 and the score is hidden. A review start skips all of this, so the round continues
        // where it ended.
        if (!isReview)
        {
            enemyFactory.levelIndex = 1;//init levelIndex;
            mainUIMediator.SetScore(0);
            if (needGuide)
            {
                enemyFactory.SetLevelGrade(0);
                mainUIMediator.HideScore();
            }
            else
            {
                enemyFactory.SetLevelGrade(1);
            }
        }
        gameOverMediator.Close();
        playerCube.isRoleOver = false;
        playerCube.ResetInit();
        enemyFactory.StartWork();
        mainUIMediator.AddClickEventListener();
        // Hides the banner that GemOver requests after a round.
        HZBannerAd.Hide();
        startGameIndex++;
        // Labels the Umeng level with the session's round count, e.g. 3startGame for the third
        // round.
        Umeng.GA.StartLevel(string.Format("{0}startGame", startGameIndex));
    }

    /// <summary>
    /// Every assignment is saved under isGuide3 as 1 or 0, so the guide state survives restarts.
    /// </summary>
    public bool needGuide
    {
        get
        {
            return _needGuide;
        }
        set
        {
            _needGuide = value;
            PlayerPrefs.SetInt("isGuide3", _needGuide ? 1 : 0);
        }
    }

    private void initBanner()
    { 
        HZBannerShowOptions showOptions = new HZBannerShowOptions();
        showOptions.SelectedAdMobSize = HZBannerShowOptions.AdMobSize.SmartBanner;
        HZBannerAd.ShowWithOptions(showOptions);
    }

    private bool _isNoAds = false;
    /// <summary>
    /// Every assignment saves noAds1 and updates the ads. true hides the no-ads button and the
    /// banner. false shows the button and requests a SmartBanner through initBanner.
    /// </summary>
    public bool isNoAds
    {
        get
        {
            return _isNoAds;
        }
        set
        {
            _isNoAds = value;
            PlayerPrefs.SetInt("noAds1", _isNoAds ? 1 : 0);

            if (value)
            {
                shopView.noAdsButton.SetActive(false);
                HZBannerAd.Hide();
            }
            else
            {
                shopView.noAdsButton.SetActive(true);
                initBanner();
            }
        }
    }

    /// <summary>
    /// Pushes the enemy factory's score range and gold positions into the level-progress bar, then
    /// draws the player's current score on it.
    /// </summary>
    public void ResetLevelProgress()
    {
        mainUIView.levelProgress.SetMixAndMaxScord(enemyFactory.mixScore, enemyFactory.maxScore);
        mainUIView.levelProgress.SetCoinList(enemyFactory.goldsIndexList);
        mainUIView.levelProgress.updatePlayerProgress(score);
    }

    /// <summary>
    /// Pauses the factory and makes the player rigidbody kinematic so physics stops moving it;
    /// LevelPlay undoes both.
    /// </summary>
    public void LevelStop()
    {
        enemyFactory.Pause();
        playerCube.isPaush = true;
        playerCube.playerRigidbody.isKinematic = true;
    }

    /// <summary>
    /// After resuming, a finished guide also calls StartGame, which resets the score, level index
    /// and grade for a fresh round.
    /// </summary>
    public void LevelPlay()
    {
        enemyFactory.Continue();
        playerCube.isPaush = false;
        playerCube.playerRigidbody.isKinematic = false;

        if (!needGuide)
            StartGame();
    }

    //gameover
    private void OnGameOver() 
    {
        GemOver();
    }

    /// <summary>
    /// Stores the callback and captures the screen at the next end of frame. A second call before
    /// the capture replaces the callback.
    /// </summary>
    public void CutScreenshot(Action sreenshotCallBack = null)
    {
        _sreenshotCallBack = sreenshotCallBack;
        StartCoroutine(GetScreenshot());
    }
    
    /// <summary>
    /// Waits for the end of frame so the rendered image is complete before ReadPixels copies the
    /// full screen into a new RGB24 texture. The previous texture is destroyed to free its memory,
    /// and the callback runs once and is then cleared.
    /// </summary>
    IEnumerator GetScreenshot()
    {
        yield return new WaitForEndOfFrame();
        var width = Screen.width;
        var height = Screen.height;
        if (screenshot != null)
            Destroy(screenshot);
        screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshot.Apply();
        if (_sreenshotCallBack != null)
        {
            _sreenshotCallBack();
            _sreenshotCallBack = null;
        }
    }

    /// <summary>
    /// ShowOverView runs first, so bestScore already includes this round when the Umeng finish
    /// event is logged. A banner is requested unless ads were removed.
    /// </summary>
    private void GemOver()
    {
        ShowOverView();
        enemyFactory.StopWork();
        mainUIMediator.HideScore();
        if(!isNoAds)
            initBanner();
        Umeng.GA.FinishLevel(string.Format("{0}gameOver,score:{1},bestScore:{2}",startGameIndex, mainUIMediator.GetScore(), bestScore));
    }

    /// <summary>
    /// Saves a new best score before gameOverType is read. So when a new best above 0 is set in a
    /// round not yet reviewed, the round always qualifies for a review: score 30 over a best of 20
    /// sets the best to 30, and 30 &gt; 12. Timed Invokes then stagger the panels: reward or review
    /// at 0.6 s, free gift at 0.6 s and interstitial at 0.8 s.
    /// </summary>
    private void ShowOverView()
    {
        if (mainUIMediator.GetScore() > bestScore)
        {
            bestScore = mainUIMediator.GetScore();
            PlayerPrefs.SetInt("highScore", mainUIMediator.GetScore());
        }

        switch(gameOverType)
        {
            case GAME_OVER_TYPE.NONE:
                break;
            case GAME_OVER_TYPE.PICTURE:
                Invoke("CloseAdv", 3f);
                break;
            case GAME_OVER_TYPE.PLAY_VIDEO:
                HZIncentivizedAd.Fetch();
                Invoke("ShowRewardView", 0.6f);
                break;
            case GAME_OVER_TYPE.REVIEW:
                HZIncentivizedAd.Fetch();
                Invoke("ShowReviewView", 0.6f);
                break;
        }
        // Requests an interstitial when none is loaded, so one may be ready by a later game over.
        if (!HZInterstitialAd.IsAvailable())
        { 
            HZInterstitialAd.Fetch();
        }

        // IsShowGoogleAds is evaluated first, so it counts every game over even when no ad is
        // loaded or ads were removed. An interstitial can therefore appear only on every third
        // game over.
        if (IsShowGoogleAds() && HZInterstitialAd.IsAvailable() && !_isNoAds)
        { 
            Invoke("ShowInterstitialAd", 0.8f);
        }

        Invoke("ShowFreeGift", 0.6f);

        gameOverMediator.ShowView(mainUIMediator.GetScore(), bestScore, true);
    }

    /// <summary>
    /// Sets rewardVidioType to the interstitial tag before showing, which matches no reward case in
    /// the shared handler.
    /// </summary>
    private void ShowInterstitialAd()
    {
        rewardVidioType = HZ_INTERSTITIAL_AD;
        HZInterstitialAd.Show();
    }

    /// <summary>
    /// Returns true on calls 3, 6, 9 and so on: the counter goes 1, 2, 3 and resets to 0 when it
    /// reaches 3.
    /// </summary>
    private bool IsShowGoogleAds()
    {
        adsIndex++;
        if (adsIndex == 3)
        {
            adsIndex = 0;
            return true;
        }
        else
        {
            return false;
        }
    }
    
    private void ShowFreeGift()
    {
        rewardMediator.ShowFreeGift();
    }
    
    private void ShowRewardView()
    {
        rewardMediator.ShowRewardView(RewardMediator.RewardType.GET_GOLDS, OnShowVedioAds);
    }

    private void ShowReviewView()
    {
        rewardMediator.ShowRewardView(RewardMediator.RewardType.REVIEW, reviewCallBack);
    }

    /// <summary>
    /// Each ad entry point sets the tag that OnHeyzapAdsVidioPlayOver will match before showing the
    /// video; a completed game-over video grants 30 gold.
    /// </summary>
    private void OnShowVedioAds()
    {
        rewardVidioType = HZ_GAME_OVER_GET_GOLDS;
        HZIncentivizedAd.Show();
    }

    /// <summary>
    /// Gold-shop entry point; a completed video grants 15 gold.
    /// </summary>
    public void ShowGetTenGoldsVedioAds()
    {
        rewardVidioType = HZ_GOLD_SHOP_GET_GOLDS;
        HZIncentivizedAd.Show();
    }

    /// <summary>
    /// Called from the review panel; a completed video continues the round through Review.
    /// </summary>
    private void reviewCallBack()
    {
        rewardVidioType = HZ_REVIEW;
        HZIncentivizedAd.Show();
    }

    /// <summary>
    /// Invoked 3 seconds after a game over with the PICTURE outcome to reveal the game-over
    /// buttons.
    /// </summary>
    private void CloseAdv() {
        gameOverMediator.ShowButtons();
    }

    /// <summary>
    /// Chosen afresh on each read. It returns REVIEW when this round's score is above 40% of
    /// bestScore and the round has not already been continued: a best of 50 gives a threshold of
    /// 20, so 21 qualifies. Otherwise Random.Range(0, 10) gives 0 to 9, and 0 to 5 (six chances in
    /// ten) yields PLAY_VIDEO while the rest yield NONE.
    /// </summary>
    private GAME_OVER_TYPE gameOverType
    {
        get
        {
            if (mainUIMediator.GetScore() > bestScore * 0.4 && !isReviewed)
            {
                return GAME_OVER_TYPE.REVIEW;
            }

            int minValue = 0;
            int maxValue = 10;

            int randValue = UnityEngine.Random.Range(minValue, maxValue);
            if (randValue >= 0 && randValue < 6)
                return GAME_OVER_TYPE.PLAY_VIDEO;
            else
                return GAME_OVER_TYPE.NONE;
        }
    }
    
    //player role Module
    public void SetPlayerRoleId(int roleId)
    {
        // Looks up the role in the catalogue, which gives null for an unknown id, and saves the id
        // as the current selection.
        currentSelectRole = GetRoleInfoById(roleId);
        WrightCurrentSelectRoleId(roleId);
    }

    /// <summary>
    /// With no saved selection the default is role 14, the role that GetRoleUnlockInfoOfString
    /// always writes as unlocked.
    /// </summary>
    private void initCurrentPlayerRoleInfo()
    {
        int roleId = 0;
        if (PlayerPrefs.HasKey("currentSelectRoleId"))
        {
            roleId = PlayerPrefs.GetInt("currentSelectRoleId");
        }
        else 
        {
            roleId = 14;
        }
        SetPlayerRoleId(roleId);
    }

    public void WrightCurrentSelectRoleId(int id)
    {
        PlayerPrefs.SetInt("currentSelectRoleId", id);
    }

    /// <summary>
    /// A first launch has no saved string, so one is built from the catalogue's current flags,
    /// saved, and then read back to apply it.
    /// </summary>
    private void initRoleUnlockInfo()
    {
        string roleUnlockInfo = string.Empty;
        if (PlayerPrefs.HasKey("rolesUnlockInfo3"))
        {
            roleUnlockInfo = PlayerPrefs.GetString("rolesUnlockInfo3");
        }
        else
        {
            roleUnlockInfo = WrightRoleUnlockInfo();
        }
        ReadRoleUnlcokInfoBy(roleUnlockInfo);
    }

    public string WrightRoleUnlockInfo()
    {
        string info = GetRoleUnlockInfoOfString();
        PlayerPrefs.SetString("rolesUnlockInfo3", info);
        return info;
    }

    private List<int> _lockedRoleIds = new List<int>();

    /// <summary>
    /// Rebuilt on every read into one shared list, so a list obtained earlier changes when the
    /// property is read again. It skips the random-unlock entry 8866, unlocked roles and score-gift
    /// roles, which leaves only locked roles with a needScore of 0.
    /// </summary>
    public List<int> lockedRoleIds
    {
        get
        {
            _lockedRoleIds.Clear();
            for (int i = 0; i < roleModels.Count; i++)
            {
                PlayerModelVo roleVO = roleModels[i];
                if (roleVO.id == 8866 || roleVO.isUnlock || roleVO.needScore != 0)
                    continue;
                _lockedRoleIds.Add(roleVO.id);
            }
            return _lockedRoleIds;
        }
    }

    /// <summary>
    /// Marks the role unlocked in memory and rewrites the whole saved unlock string.
    /// </summary>
    public void UnlockRoleById(int roleId)
    {
        GetRoleInfoById(roleId).isUnlock = true;
        WrightRoleUnlockInfo();
    }

    /// <summary>
    /// Parses the saved form id,flag|id,flag: for 14,1|2,0, role 14 is unlocked and role 2 is
    /// locked. Empty segments and ids not in the catalogue are skipped, and any flag other than 0
    /// counts as unlocked.
    /// </summary>
    public void ReadRoleUnlcokInfoBy(string roleUnlockInfo) 
    {
        string[] sArray = roleUnlockInfo.Split(new char[] { '|' });

        char[] charSplit = new char[] { ',' };

        foreach (string s in sArray)
        {
            if (s == string.Empty)
                continue;

            string[] unit = s.Split(charSplit);
            if (unit.Length == 0)
                continue;
            int roleId = int.Parse(unit[0]);
            bool isUnlock = unit[1] == "0" ? false : true;

            PlayerModelVo vo = GetRoleInfoById(roleId);
            if (vo == null)
                continue;
            
            vo.isUnlock = isUnlock;
        }
    }

    /// <summary>
    /// Linear search by id that returns null when no entry matches.
    /// </summary>
    public PlayerModelVo GetRoleInfoById(int roleId)
    {
        for (int i = 0; i < roleModels.Count; i++) 
        {
            PlayerModelVo vo = roleModels[i];
            if (vo.id == roleId)
                return vo;
        }
        return null;
    }

    /// <summary>
    /// Writes every catalogue entry as id,flag with a | before all but the first. Role 14 is forced
    /// to 1, so the default role is always stored unlocked.
    /// </summary>
    private string GetRoleUnlockInfoOfString()
    {
        string roleUnlockInfo = string.Empty;

        for (int i = 0; i < roleModels.Count; i++)
        {
            PlayerModelVo vo = roleModels[i];
            int boolValue = vo.isUnlock ? 1 : 0;
            if (vo.id == 14)
                boolValue = 1;
            string data = vo.id.ToString() + "," + boolValue.ToString();
            if (i > 0)
                data = "|" + data;
            roleUnlockInfo += data;
        }

        return roleUnlockInfo;
    }
    
    /// <summary>
    /// Adds count to the running total, so a negative count lowers it.
    /// </summary>
    public void GainRolePat(int count)
    {
        _rolePatCount += count;
    }
}
