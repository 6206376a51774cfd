/*
 * Runs the reward panel: a video prompt offering revival or gold, a timed free gift, and a "+gold"
 * popup. The constructor wires the buttons and turns the claim time saved in PlayerPrefs
 * ("claimGiftTime", stored as a tick string) into timeGiftCountDown. RewardView then lowers that
 * count every second. Claiming the gift adds 10–15 gold through mainUIMediator, shows the popup
 * and restarts a 3600 s wait.
 */
using System;
using System.Text;
using UnityEngine;

public class RewardMediator
{
    /// <summary>
    /// Chooses whether the video prompt shows the revival tip or the gold tip.
    /// </summary>
    public enum RewardType
    {
        REVIEW = 1,
        GET_GOLDS = 2
    }
    private RewardView _view;

    /// <summary>
    /// Set by ShowRewardView and cleared by Close, and exposed through IsOpend.
    /// </summary>
    private bool _isOpend = false;

    RewardType panelType;
    private System.Action _overCallback;

    private bool isFadeOut;

    public RewardMediator(RewardView view) {
        _view = view;
        // Set before ReadClaimGiftTime, which lowers it to 120 when no claim time has been saved
        // yet.
        claimWaiteScondes = 3600;
        init();
        ReadClaimGiftTime();
    }

    private void init() {
        // Each assignment replaces any earlier click handler on that button.
        UIEventListener.Get(_view.playVideoPanelButton).onClick = OnPlayVideo;
        UIEventListener.Get(_view.getRolerButton).onClick = OnOpenShop;
        UIEventListener.Get(_view.claimGiftPlant).onClick = ClaimTimeGift;
        UIEventListener.Get(_view.closeButton).onClick = OnReturn;
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.freeGiftText.text = StringUtil.GetText("free gift");
        // The amount 30 is appended as a literal after the localized word.
        _view.getGoldsText.text = StringUtil.GetText("get") + " 30";
        _view.reviewTips.GetComponent<UILabel>().text = StringUtil.GetText("revival");
        // Re-lays out the parent table, since the changed text changes the label widths.
        _view.getGoldsText.transform.parent.GetComponent<UITable>().Reposition();
    }

    public void OnCloseRewardGolds(GameObject go)
    {
        // Cancels the pending 6 s auto-close so the tap and the timer do not both run this path.
        _view.CancelWaitColseGoldsTips();
        // Cleared so a second tap cannot replay the closing animation.
        UIEventListener.Get(_view.gainRewardGoldsButton).onClick = null;
        _view.rewardGoldsAnimation.UIAnimationPlayOverCallBack = HideAddGoldsTips;
        _view.rewardGoldsAnimation.SkipUIFinish();
        _view.rewardGoldsAnimation.Play();
    }

    private void OnReturn(GameObject go) {
        playClickSound();
        _view.playVideoPlant.SetActive(false);
        ClosePanel();
    }

    private void ClosePanel()
    {
        Close();
        // Restores the game-over buttons once the panel is gone.
        Main.instance.gameOverMediator.ShowButtons();
    }

    public void ShowAddGoldsTips(int goldCount)
    {
        AudioManager.instance.Play("giftGainCoin", 1f);
        _view.addGoldLabel.text = string.Format("+{0}", goldCount);
        _view.addGoldPanel.SetActive(true);
        // Both the popup and the panel root must be active for the popup to show.
        _view.gameObject.SetActive(true);
        UIEventListener.Get(_view.gainRewardGoldsButton).onClick = OnCloseRewardGolds;

        // Resets the popup animator to the start of "state" before playing.
        _view.rewardGoldsAnimation.animator.Play("state", 0, 0);
        _view.rewardGoldsAnimation.Play();

        if (_view.addGoldPanel.GetComponent<TweenAlpha>() != null) {
            GameObject.Destroy(_view.addGoldPanel.GetComponent<TweenAlpha>());
        }
        
        // If the player does not tap, the view's timer calls OnCloseRewardGolds after 6 s.
        _view.WaitColseGoldsTips(6f);
    }

    private void OnOpenShop(GameObject go) {
        Main.instance.OnOverReturnShopView();
    }

    public void HideAddGoldsTips()
    {
        _view.addGoldPanel.SetActive(false);
    }

    private void playClickSound() {
        AudioManager.instance.Play("button", 4);
    }

    public bool IsOpend
    {
        get { return _isOpend; }
    }

    public void ShowOpenShopButton() {
        _view.freeGiftContainer.SetActive(true);
        _view.gameObject.SetActive(true);
    }

    public void ShowRewardView(RewardType type,System.Action overCallback = null)
    {
        panelType = type;
        // Held until the video button is tapped, then cleared.
        _overCallback = overCallback;
        HideAddGoldsTips();
        _view.playVideoPlantcontainer.SetActive(true);
        _view.playVideoPlant.SetActive(true);
        // Any other value leaves both tips in their previous state.
        switch (type)
        {
            case RewardType.REVIEW:
                _view.getGoldTips.SetActive(false);
                _view.reviewTips.SetActive(true);
                break;
            case RewardType.GET_GOLDS:
                _view.getGoldTips.SetActive(true);
                _view.reviewTips.SetActive(false);
                break;
        }

        _isOpend = true;
        _view.gameObject.SetActive(true);
        _view.playVedioButtonAnimation.Play();
        _view.playVedioButtonAnimation.animator.Play("state");
    }

    public void HideRewardView()
    {
        _view.playVideoPlantcontainer.SetActive(false);
    }

    public void Close()
    {
        _isOpend = false;
        _view.StopTimeGifTime();
        _view.freeGiftContainer.SetActive(false);
        _view.addGoldPanel.SetActive(false);
        HideRewardView();
        _view.gameObject.SetActive(false);
    }

    private void OnPlayVideo(GameObject go)
    {
        playClickSound();
        
        // For GET_GOLDS the callback runs and only the video section hides. For REVIEW the
        // callback runs and then the whole panel closes.
        if (panelType == RewardType.GET_GOLDS && _overCallback != null)
        {
            _overCallback ();
        }
        if (panelType == RewardType.REVIEW)
        {
            if (_overCallback != null)
            {
                _overCallback();
            }
            Close();
        }

        // Cleared so each ShowRewardView delivers its callback at most once.
        _overCallback = null;

        HideRewardView();
    }

    private void PlayButtonAnimation()
    {
        _view.buttonUIAnimation.Play();
        _view.freeGiftAnimation.animator.Play("state");
    }

    public void ShowFreeGift()
    {
        _view.gameObject.SetActive(true);
        _view.freeGiftContainer.SetActive(true);
        _view.freeGiftAnimation.Play();
        _view.freeGiftAnimation.animator.Play("state");
        if (CanClaimTimeGift())
        {
            _view.timeCountDown.gameObject.SetActive(false);
            _view.waitGiftPlant.SetActive(false);
            _view.claimGiftPlant.SetActive(true);
        } else
        {
            resetGiftToLockState();
        }
    }

    private void resetGiftToLockState()
    {
        _view.claimGiftPlant.SetActive(false);
        _view.waitGiftPlant.SetActive(true);
        _view.timeCountDown.gameObject.SetActive(true);
        _view.StartTimeGiftCountDown();
    }

    public bool CanClaimTimeGift()
    {
        // A zero or negative count means the gift is available.
        if (timeGiftCountDown <= 0)
        {
            return true;
        }
        return false;
    }

    public void ClaimTimeGift(GameObject obj)
    {

        if (!CanClaimTimeGift())
        {
            return;
        }
        // Restores the full one-hour wait after the shorter 120 s wait of a first run.
        claimWaiteScondes = 3600;
        playClickSound();
        resetGiftToLockState();
        WrightClaimGiftTime();
        // Assigned last because resetGiftToLockState's CheckClaimGiftTime used the old claim time.
        // The scheduled tick then counts down from 3600.
        timeGiftCountDown = claimWaiteScondes;

        // The integer Random.Range excludes its maximum, so the gift is 10 to 15 gold.
        int gold = UnityEngine.Random.Range(10, 16);
        Main.instance.mainUIMediator.PlushGold(gold);
        Main.instance.rewardMediator.ShowAddGoldsTips(gold);
    }

    /// <summary>
    /// Time of the last claim, in DateTime ticks of 100 ns.
    /// </summary>
    long _prevClaimTime = 0;

    private int claimWaiteScondes = 3600;
    
    public int timeGiftCountDown = 0;

    public void WrightClaimGiftTime()
    {
        _prevClaimTime = System.DateTime.Now.Ticks;
        string now = System.DateTime.Now.Ticks.ToString();
        // Stored as a string because PlayerPrefs has no setter for long values.
        PlayerPrefs.SetString("claimGiftTime", now);
    }

    private void ReadClaimGiftTime()
    {
        if (!PlayerPrefs.HasKey("claimGiftTime"))
        {
            // First run: a 120 s wait starting now. Nothing is saved until the first claim.
            timeGiftCountDown = 120;
            claimWaiteScondes = 120;
            _prevClaimTime = System.DateTime.Now.Ticks;
            
        }  else { 
            string savedTicks = PlayerPrefs.GetString("claimGiftTime");
            // long.Parse throws if the stored string is not a number.
            _prevClaimTime =  long.Parse(savedTicks);
            CheckClaimGiftTime();
        }
    }

    public void CheckClaimGiftTime()
    {
        int diffS = 0;
        long now = System.DateTime.Now.Ticks;
        // For example, a claim 1000 s ago with a 3600 s wait leaves 2600. If the clock is set
        // back, diffS is negative and the count exceeds the wait.
        diffS = (int)((now - _prevClaimTime) / TimeSpan.TicksPerSecond);
        // When diffS exactly equals the wait, the else branch also gives 0.
        if (diffS > claimWaiteScondes)
        {
            timeGiftCountDown = 0;
        }
        else
        {
            timeGiftCountDown = claimWaiteScondes - diffS;
        }
    }

    public string GetMS(int sourceSeconds)
    {
        string ms = string.Empty;
        // sourceSeconds / 60 is already integer division; for example, 125 gives 2 minutes and 5
        // seconds.
        int minutes = Mathf.FloorToInt(sourceSeconds / 60);
        int seconds = sourceSeconds - minutes * 60;
        // Pads single-digit seconds, so 125 shows as "2:05".
        string showFormat = seconds > 9 ? "{0}:{1}" : "{0}:0{1}";
        ms = string.Format(showFormat, minutes, seconds);

        return ms;
    }
}
