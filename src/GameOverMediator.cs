/*
 * Runs the game-over screen. It shows the score and best, keeps the restart and home buttons
 * hidden until ShowButtons, and reports the player's choice through startGameCallBack or
 * openStartViewCallBack.
 */
using UnityEngine;

public class GameOverMediator {

    /// <summary>
    /// Built once from Main.ServiceUrl when the class is first used; the rate button opens it.
    /// </summary>
    static readonly string RATE_URL = Main.ServiceUrl + "rate";

    private GameOverView _view;
    public System.Action startGameCallBack;
    public System.Action openStartViewCallBack;

    public GameOverMediator(GameOverView view) {
        _view = view;
        UIEventListener.Get(_view.restartButton).onClick = OnRestart;
        UIEventListener.Get(_view.homeButton).onClick = OnReturnHome;
        UIEventListener.Get(_view.rateButton).onClick = OnRate;
        UpdateStringText();
        // The view stays hidden until ShowView.
        Close();
    }

    public void UpdateStringText() {
        _view.scoreText.text = StringUtil.GetText("score");
        _view.bestText.text = StringUtil.GetText("best score");
    }

    // The buttons show at once when isShowButtons is set; otherwise ShowButtons brings them later.
    public void ShowView(int score, int best, bool isShowButtons) {
        _view.scoreLabel.text = score.ToString();
        _view.bestLabel.text = best.ToString();
        // Both buttons are hidden on every show, so without isShowButtons they stay hidden until
        // ShowButtons is called.
        _view.restartButton.SetActive(false);
        _view.homeButton.SetActive(false);
        _view.gameObject.SetActive(true);
        if (isShowButtons)
            ShowButtons();
    }

    public void ShowButtons() {
        _view.restartButton.SetActive(true);
        _view.homeButton.SetActive(true);
    }

    public void Close() {
        _view.gameObject.SetActive(false);
    }

    private void OnRestart(GameObject go) {
        playClickSound();
        Main.instance.rewardMediator.Close();
        Close();
        // The callbacks are invoked without a null check, so they must be set before any button is
        // clicked.
        startGameCallBack();
    }

    private void OnReturnHome(GameObject go) {
        playClickSound();
        Close();
        openStartViewCallBack();
    }

    private void OnRate(GameObject go) {
        playClickSound();
        Application.OpenURL(RATE_URL);
    }

    private void playClickSound() {
        AudioManager.instance.Play("button", 4);
    }
}
