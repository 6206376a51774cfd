/*
 * Runs the start screen for StartView. It wires the buttons, stores the new-role tip flag in
 * PlayerPrefs, tracks a timed gold gift and switches the background music. Start and shop clicks
 * clear their own listener, play the button and logo-out animations, and act only once
 * buttonAnimation reports it has finished. ShowView attaches those two listeners again. The gift
 * countdown is worked out from a tick timestamp saved in PlayerPrefs. It changes only when
 * ReadClaimGiftTime, CheckClaimGiftTime or ClaimTimeGift runs.
 */
using UnityEngine;
public class StartMediator {

    private StartView _view;
    public System.Action startGameCallBack;
    private bool _isShowNewRoleTips;
    /// <summary>
    /// Seconds left until the gift can be claimed. Zero means it is claimable now.
    /// </summary>
    public int timeGiftCountDown;
    public bool isPlayingMusic = true;
    long _prevClaimTime;
    /// <summary>
    /// Wait between claims, in seconds. It is 1800 (30 minutes) except before the first claim, when
    /// ReadClaimGiftTime sets it to 120.
    /// </summary>
    int claimWaiteScondes = 30 * 60;

    public StartMediator(StartView view) {
        _view = view;
        // The listeners and the tip flag are set up before the saved claim time is read.
        init();
        ReadClaimGiftTime();
    }

	public void init(){
        // The start and shop buttons are wired in ShowView instead, because their handlers clear
        // themselves on click.
        UIEventListener.Get(_view.editLevelButton).onClick = OnOpenEditLevelPanel;
        UIEventListener.Get(_view.settingButton).onClick = OnOpenSetSettingPanel;
        UIEventListener.Get(_view.everyPlayButton).onClick = OnOpenEveryPlay;
        UIEventListener.Get(_view.rankingButton).onClick = OnOpenRankingPanel;
        initTipsData();
	}

    private void OnOpenEditLevelPanel(GameObject go) {
        playClickSound();
        HideView();
        Main.instance.playerCube.gameObject.SetActive(false);
        Main.instance.editLevelMediator.Show();

    }

    private void OnOpenSetSettingPanel(GameObject go) { 
        playClickSound();
        Main.instance.settingMediator.ShowView();
    }

    public void removeListener() {
        UIEventListener.Get(_view.settingButton).onClick = null;
        UIEventListener.Get(_view.everyPlayButton).onClick = null;
        UIEventListener.Get(_view.rankingButton).onClick = null;
    }

    private void initTipsData() {

        if (!PlayerPrefs.HasKey("isShowNewRoleTips")) {
            // Going through the setter writes 0, so the key exists on later launches.
            isShowNewRoleTips = false;
        } else {
            _isShowNewRoleTips = (PlayerPrefs.GetInt("isShowNewRoleTips") == 0) ? false : true;
        }
    }

    public bool isShowNewRoleTips {
        get { return _isShowNewRoleTips; }
        set {
            _isShowNewRoleTips = value;
            PlayerPrefs.SetInt("isShowNewRoleTips", value ? 1 : 0);
        }
    }

    public void OnStartGame(GameObject go)  {
        // Clearing the listener stops a second tap from queuing StartGame again while the
        // animation plays.
        UIEventListener.Get(_view.startButton).onClick = null;

        playClickSound();
        _view.buttonAnimation.SkipUIFinish();
        _view.buttonAnimation.UIAnimationPlayOverCallBack = this.StartGame;
        _view.buttonAnimation.Play();
        PlayLogoAnimation();
    }

    public bool CanClaimTimeGift() {
        if (timeGiftCountDown <= 0) {
            return true;
        }
        return false;
    }

    public void ClaimTimeGift() {
        // Sets the wait back to the full 30 minutes, which also ends the 120-second first-run
        // wait.
        claimWaiteScondes = 30 * 60;
        playClickSound();
        
        resetGiftToLockState();

        WrightClaimGiftTime();
        timeGiftCountDown = claimWaiteScondes;
        //领取奖励

        int gold = Random.Range(10, 30);

        // Random.Range with int arguments excludes the upper bound, so gold is 10 to 29.
        Main.instance.mainUIMediator.PlushGold(gold);
        Main.instance.rewardMediator.ShowAddGoldsTips(gold);
    }

    public void WrightClaimGiftTime() {
        // Ticks count 100-nanosecond units of local time. They are saved as a string, and
        // ReadClaimGiftTime parses them back.
        _prevClaimTime = System.DateTime.Now.Ticks;
        string now = System.DateTime.Now.Ticks.ToString();
        PlayerPrefs.SetString("claimGiftTime", now);
    }

    private void ReadClaimGiftTime() {
        if (!PlayerPrefs.HasKey("claimGiftTime")) {
            // No claim has been saved, so the first gift comes 120 seconds from now. Nothing is
            // written until a claim, so each launch without one starts the 120 seconds again.
            timeGiftCountDown = 120;
            claimWaiteScondes = 120;
            _prevClaimTime = System.DateTime.Now.Ticks;
            return;
        }
        string savedTicks = PlayerPrefs.GetString("claimGiftTime");

        // long.Parse throws if the stored text is not a whole number.
        _prevClaimTime = long.Parse(savedTicks);

        CheckClaimGiftTime();
    }

    //检查领取时间
    public void CheckClaimGiftTime() {
        // Elapsed seconds come from dividing ticks by TicksPerMillisecond and then by 1000. For
        // example, 1000 s elapsed against a 1800 s wait leaves a countdown of 800. At exactly 1800
        // s the else branch also gives 0.
        int timeStep = 0;
        long time = System.DateTime.Now.Ticks;

        timeStep = (int)((time - _prevClaimTime) / System.TimeSpan.TicksPerMillisecond / 1000);

        if (timeStep > claimWaiteScondes) {
            timeGiftCountDown = 0;
        } else {
            timeGiftCountDown = claimWaiteScondes - timeStep;
        }
    }

    /// <summary>
    /// Formats seconds as m:ss. For example, 125 gives minute 2 and second 5, shown as "2:05", and
    /// 600 gives "10:00".
    /// </summary>
    public string GetMS(int sourceSeconds) {
        string timeStr = string.Empty;
        int minute = Mathf.FloorToInt(sourceSeconds / 60);
        int second = sourceSeconds - minute * 60;
        string format = (second > 9) ? "{0}:{1}" : "{0}:0{1}";
        timeStr = string.Format(format, minute, second);
        return timeStr;
    }

    public void StartGame() {
        HideView();
        startGameCallBack();
    }

    private void UpdateMusicToggle() {
        if (!isPlayingMusic) {
            _view.backgroundMusic.Stop();
        } else {
            _view.backgroundMusic.Play();
        }
    }

    //黄昏
    //暮光
    //月光
    public void ChangeBackgroundMusicBy(Main.SCENE_TYPE type) {
        // A type not matched by the switch leaves the name empty, so the path becomes
        // "sounds/8bit/". Once the clip is assigned, UpdateMusicToggle plays or stops it according
        // to isPlayingMusic.
        string sceneName = string.Empty;
        switch (type) {
            case Main.SCENE_TYPE.DUSK:
                sceneName = "morning";
                break;
            case Main.SCENE_TYPE.MORNING:
                sceneName = "morning";
                break;
            case Main.SCENE_TYPE.NIGHT:
                sceneName = "night";
                break;
        }
        string path = "sounds/8bit/" + sceneName;
        AudioClip clip = Resources.Load(path) as AudioClip;
        _view.backgroundMusic.clip = clip;
        UpdateMusicToggle();
    }

    private void playClickSound() {
        AudioManager.instance.Play("button", 4f);
    }

    private void OnOpenShopPanel(GameObject go) {
        // Follows the same pattern as OnStartGame: one click, then OpenShop runs when the button
        // animation ends.
        UIEventListener.Get(_view.shopButton).onClick = null;
        playClickSound();

        _view.buttonAnimation.SkipUIFinish();
        _view.buttonAnimation.UIAnimationPlayOverCallBack = this.OpenShop;
        _view.buttonAnimation.Play();
        PlayLogoAnimation();
    }

    private void OpenShop() {
        // Entering the shop clears the new-role tip, both in PlayerPrefs and on screen.
        if (isShowNewRoleTips) {
            isShowNewRoleTips = false;
            _view.newRoleTips.SetActive(false);
        }
        HideView();
        Main.instance.playerCube.gameObject.SetActive(false);
        Main.instance.playerCube.playerShadows.SetActive(false);

        Main.instance.shopMediator.ShowView();
    }

    private void OnOpenCommentPanel(GameObject go) {
        playClickSound();
    }

    private void OnOpenRankingPanel(GameObject go) {
        playClickSound();

        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoard(Main.googlePlayLeaderBoardName);
    }

    private void OnOpenEveryPlay(GameObject go) {
        playClickSound();
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }

    /// <summary>
    /// Passing false hides the logo. Both one-shot listeners are attached again each time the view
    /// is shown.
    /// </summary>
    public void ShowView(bool isStartView = true) {
        UIEventListener.Get(_view.shopButton).onClick = OnOpenShopPanel;
        UIEventListener.Get(_view.startButton).onClick = OnStartGame;
        _view.gameLogo.SetActive(isStartView);
        _view.gameObject.SetActive(true);
        PlayButtonAnimation();
        PlayLogoIn();

        if (isShowNewRoleTips) {
            _view.newRoleTips.SetActive(true);
        } else {
            _view.newRoleTips.SetActive(false);
        }
    }
    private void resetGiftToLockState() {
        _view.timeGiftContainer.SetActive(false);
        // Puts the gift back to its locked look: scale 1.2, scale tween stopped and container
        // hidden.
        _view.timeGift.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        _view.timeGift.GetComponent<TweenScale>().enabled = false;
    }

    public void HideView() {
        _view.gameObject.SetActive(false);
    }

    private void PlayButtonAnimation() {
        _view.buttonAnimation.Play();
    }

    private void PlayLogoIn() {
        _view.logoAnimation.Play();
        _view.logoAnimation.animator.Play("logoIn");
    }

    private void PlayLogoAnimation() {
        _view.logoAnimation.Play();
        _view.logoAnimation.animator.Play("logoOut");
    }
}
