/*
 * Shows a tutorial tip that pauses the level until the continue button is tapped. Tapping resumes
 * the level and replays the panel animation, and the panel hides when that animation reports
 * play-over.
 */
using System;
using UnityEngine;

public class NewPlayerGuideMediator
{
    private NewPlayerGuideView _view;

    public NewPlayerGuideMediator(NewPlayerGuideView view) {
        _view = view;
    }

    private void OnContinueLevel(GameObject go) {
        // Clears the handler first, so extra taps during the closing animation cannot resume the
        // level twice.
        UIEventListener.Get(_view.continueButton).onClick = null;
        Main.instance.LevelPlay();
        _view.UIAnimationController.SkipUIFinish();
        _view.UIAnimationController.Play();
    }

    public void Show(String tips) {
        Main.instance.LevelStop();
        _view.gameObject.SetActive(true);
        _view.textLabel.text = StringUtil.GetText(tips);
        _view.UIAnimationController.Play();
        UIEventListener.Get(_view.continueButton).onClick = OnContinueLevel;
        // Each Show reassigns both the click handler and the play-over callback.
        _view.UIAnimationController.UIAnimationPlayOverCallBack = OnUIPlayOver;
    }

    private void OnUIPlayOver() {
        Close();
    }

    private void OnUIFinish() {

    }

    private void Close() {
        _view.gameObject.SetActive(false);
    }
}
