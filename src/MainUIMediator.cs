/*
 * Drives the main in-game HUD: it keeps a running score and gold total, stores gold in PlayerPrefs
 * under "goldCount", and pushes both totals into the view's labels. It turns presses on the click
 * collider into player jumps and plays score, level and gift-gold animations through the view's
 * AnimationEvent objects. It also runs a full-screen fade-in/fade-out transition that can call
 * back while the screen is fully covered. MainUIView creates it in Awake, and init runs at once,
 * so the view's references must already be assigned.
 */
using UnityEngine;

public class MainUIMediator
{
    private MainUIView _view;
    /// <summary>
    /// Kept only in memory, so it starts at 0 for each new mediator, unlike gold.
    /// </summary>
    private int totalScore = 0;
    /// <summary>
    /// Mirrors the PlayerPrefs "goldCount" value, because every SetGold call writes it back.
    /// </summary>
    private int totalGold = 0;

    public MainUIMediator(MainUIView view)
    {
        _view = view;
        // init reads view fields straight away, so the view must be fully wired before it builds
        // this mediator.
        init();
    }

    private void init()
    {
        // The score panel stays hidden until ShowScore is called.
        HideScore();
        if(PlayerPrefs.HasKey("goldCount"))
        {
            totalGold = PlayerPrefs.GetInt("goldCount");
        } else {
            totalGold = 0;
        }
        // With no saved key this writes 0 to PlayerPrefs and the label. Otherwise it stores the
        // loaded value again unchanged.
        SetGold(totalGold);
    }

    public void UpdateStringText()
    {

    }
	
    private void Log(string condition, string stackTrace, LogType type)
    {
        // Appends the message and stack trace with no separator. The parameters match the shape of
        // Unity's log-message callback.
        _view.logLabel.text += condition + stackTrace;
    }
	
    public void ShowLog(string text)
    {
        // Replaces the whole log text, unlike Log, which appends.
        _view.logLabel.text = text;
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }

    public void AddClickEventListener()
    {
        // Assigning instead of adding replaces any press handler already on the collider.
        UIEventListener.Get(_view.clickCollider).onPress = OnPressCollider;
    }

    private void OnPressCollider(GameObject go, bool state)
    {
        // onPress fires on both press and release. Only the press (state true) makes the player
        // jump.
        if (state)
        {
            _view.playerJumpController.PlayerJump();
        }
    }

    public void RemoveClickEventListener()
    {
        UIEventListener.Get(_view.clickCollider).onPress -= OnPressCollider;
    }

    public void ShowScore()
    {
        _view.playerScoreObject.gameObject.SetActive(true);
    }

    public void HideScore()
    {
        _view.playerScoreObject.gameObject.SetActive(false);
    }

    public int GetScore()
    {
        return totalScore;
    }

    public int GetGoldCount()
    {
        return totalGold;
    }

    public void SetScore(int value)
    {
        // The effect is triggered before the stored total changes.
        PlayChangeScoreEffect();
        totalScore = value;

        _view.playerScore.text = value.ToString();

    }

    private void PlayChangeScoreEffect()
    {

    }

    public void SetGold(int value)
    {
        totalGold = value;
        // Gold is written to PlayerPrefs on every change, so it survives a restart.
        PlayerPrefs.SetInt("goldCount", totalGold);
        _view.goldCountLabel.text = value.ToString();
    }

    internal void PlushGold(int gold)
    {
        PlayPlushScoreFlyNumberEffect(gold);
        // For example, a total of 40 plus a gain of 12 gives 52, which SetGold stores and shows.
        int newGold = totalGold + gold;
        SetGold(newGold);
    }

    private void Close()
    {
        _view.gameObject.SetActive(false);
    }

    internal void PlushScore(int score)
    {
        // The gain animation plays first, then the total updates; for example, 7 plus 3 shows 10.
        PlayGinScorAnimation();
        PlayPlushScoreFlyNumberEffect(score);
        int newScore = totalScore + score;
        SetScore(newScore);
    }

    public void ShowGainGiftGoldTips(int count)
    {
        _view.gainGoldsTips.SetActive(true);
        _view.gainGoldLabel.text = count.ToString();
        PlayGainGiftGoldAnimation();
    }

    private void PlayPlushScoreFlyNumberEffect(int score)
    {
    }

    private void PlayGinScorAnimation()
    {
        _view.scoreEvent.Play();
        // Starting at normalized time 0 on layer 0 replays the clip from the start even if the
        // animator is already in that state.
        _view.scoreEvent.animator.Play("SCOR_STATE_GAIN_SCOR", 0, 0f);
    }

    /// <summary>
    /// GAIN_GIFT_GOLD is the same state name that PlayGainGiftGoldAnimation passes to the animator.
    /// </summary>
    public static string GAIN_GIFT_GOLD = "GAIN_GIFT_GOLD";
    public static string GAIN_GIFT_GOLD_NORMAL = "GAIN_GIFT_GOLD_NORMAL";
    
    private void PlayLevelAnimation()
    {
        _view.levelEvent.Play();
        _view.levelEvent.animator.Play("CHANGE_LEVEL",0,0f);
    }

    public AnimatorStateInfo scoreAnimatorState
    {
        // Reads layer 0 only, so callers can poll it, for example normalizedTime, to see where the
        // score animation is.
        get { return _view.scoreAnimator.GetCurrentAnimatorStateInfo(0); }
    }

    private void PlayGainGiftGoldAnimation()
    {
        _view.gainGoldsEvent.Play();
        _view.gainGoldsEvent.animator.Play("GAIN_GIFT_GOLD", 0, 0f);
    }

    public void UpdateLevel(int level,int levelPart)
    {
        // The localized "level" text is joined directly to the number, with no separator.
        _view.levelLabel.text = StringUtil.GetText("level") + level.ToString();
        PlayLevelAnimation();
    }

    public AnimatorStateInfo gainGiftGoldAnimatorState
    {
        get { return _view.gainGoldAnimator.GetCurrentAnimatorStateInfo(0); }
    }

    /// <summary>
    /// Fades the cover in to alpha 1 over 0.3 s, then TransformBackgroundFinished fades it out
    /// again. onCenterCallBack runs at the fully opaque midpoint.
    /// </summary>
    public void PlayTransformBackgroundAnimation( EventDelegate.Callback onCenterCallBack = null)
    {
        _view.transformBackground.SetActive(true);
        // Removes any leftover tween first, so finished-callbacks added for an earlier transition
        // do not run again.
        if (_view.transformBackground.GetComponent<TweenAlpha>() != null)
        {
            GameObject.DestroyImmediate(_view.transformBackground.GetComponent<TweenAlpha>());
        }
        TweenAlpha tweenAlpha = TweenAlpha.Begin(_view.transformBackground, 0.3f, 1.0f);
        tweenAlpha.AddOnFinished(TransformBackgroundFinished);
        // Finished-callbacks run in the order they were added: the fade-out starts first, then the
        // caller's callback runs while the screen is covered.
        tweenAlpha.AddOnFinished(onCenterCallBack);
    }

    public void TransformBackgroundFinished()
    {
        if (_view.transformBackground.GetComponent<TweenAlpha>() != null)
        {
            GameObject.DestroyImmediate(_view.transformBackground.GetComponent<TweenAlpha>());
        }
        TweenAlpha tweenAlpha = TweenAlpha.Begin(_view.transformBackground, 0.3f, 0f);
        // The 0.2 s delay holds the opaque cover before the 0.3 s fade-out starts.
        tweenAlpha.delay = 0.2f;
        tweenAlpha.AddOnFinished(delegate()
        {
            // The cover is deactivated only once fully transparent. Destroy is deferred to the end
            // of the frame, so the tween running this callback is not removed mid-call.
            _view.transformBackground.SetActive(false);
            if (_view.transformBackground.GetComponent<TweenAlpha>() != null)
            {
                GameObject.Destroy(_view.transformBackground.GetComponent<TweenAlpha>());
            }
        });
    }

    internal void HideLevelText()
    {
        _view.levelObject.SetActive(false);
    }

    internal void ShowLevelText()
    {
        _view.levelObject.SetActive(true);
    }
}
