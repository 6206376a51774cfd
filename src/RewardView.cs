/*
 * The scene-side part of the reward panel: it holds the inspector references, and init builds the
 * RewardMediator. It runs Invoke-based timers for the mediator: one auto-closes the gold popup,
 * and a one-second repeating tick lowers mediator.timeGiftCountDown and shows it until the gift
 * unlocks.
 */
using UnityEngine;

public class RewardView : MonoBehaviour
{
    public GameObject playVideoPlantcontainer;

    public GameObject playVideoPlant;

    public GameObject playVideoPanelButton;

    public GameObject gainRewardGoldsButton;

    public GameObject freeGiftContainer;
    public GameObject getRolerButton;

    public GameObject reviewTips;

    public GameObject getGoldTips;

    public GameObject addGoldPanel;

    public UILabel addGoldLabel;

    public GameObject closeButton;

    public AnimationEvent buttonUIAnimation;

    public RewardMediator mediator;

    public AnimationEvent rewardGoldsAnimation;
    public AnimationEvent playVedioButtonAnimation;
    public AnimationEvent freeGiftAnimation;
    public GameObject claimGiftPlant;

    public GameObject waitGiftPlant;

    public UILabel timeCountDown;

    public UILabel freeGiftText;
    public UILabel getGoldsText;
    public UILabel freeGiftCountDownText;

    public GameObject payAndroidIcon;

    public void init() {
        // Must be called explicitly. The mediator constructor wires the buttons and reads the
        // saved claim time.
        mediator = new RewardMediator(this);
    }

    public void WaitColseGoldsTips(float scends)
    {
        // Cancels any earlier pending close, so only the latest delay applies.
        CancelWaitColseGoldsTips();
        // The string must match the method name CloseGoldsTips exactly.
        Invoke("CloseGoldsTips", scends);
    }

    public void CancelWaitColseGoldsTips()
    {
        CancelInvoke("CloseGoldsTips");
    }

    public void CloseGoldsTips()
    {
        CancelWaitColseGoldsTips();
        mediator.OnCloseRewardGolds(null);

    }

    /// <summary>
    /// Remembers Application.runInBackground from the previous tick.
    /// </summary>
    private bool prevRunInBackground;

    public void StartTimeGiftCountDown()
    {
        // Recomputes the count from the saved claim time before ticking starts.
        mediator.CheckClaimGiftTime();
        CancelInvoke("GiftTimeCountDown");
        // The first tick runs after a 0 s delay and then every second, each one subtracting one.
        InvokeRepeating("GiftTimeCountDown", 0, 1f);
    }

    public void StopTimeGifTime()
    {
        if (IsInvoking("GiftTimeCountDown"))
        {
            CancelInvoke("GiftTimeCountDown");
        }
    }

    private void GiftTimeCountDown()
    {
        // Recomputes from wall-clock time when runInBackground switched from true to false since
        // the last tick.
        if (prevRunInBackground && !Application.runInBackground)
        {
            mediator.CheckClaimGiftTime();
        }
        prevRunInBackground = Application.runInBackground;
        // For example, a count of 3 becomes 2 and shows the localized text followed by "0:02".
        mediator.timeGiftCountDown--;
        timeCountDown.text = string.Format("{0} {1}", StringUtil.GetText("free gift"), mediator.GetMS(mediator.timeGiftCountDown));
        if (mediator.timeGiftCountDown <= 0)
        {
            // Shows a fixed 00:00 and clamps the count to 0. It then stops the repeating tick and
            // swaps the waiting panel for the claim panel.
            timeCountDown.text = string.Format("{0} 00:00", StringUtil.GetText("free gift"), mediator.GetMS(mediator.timeGiftCountDown));
            mediator.timeGiftCountDown = 0;
            CancelInvoke("GiftTimeCountDown");
            waitGiftPlant.SetActive(false);
            claimGiftPlant.SetActive(true);
        }
    }
}
