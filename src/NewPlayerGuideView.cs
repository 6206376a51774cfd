/*
 * Holds the guide panel references. init must be called explicitly before mediator is used.
 */
using UnityEngine;

public class NewPlayerGuideView : MonoBehaviour
{
    public GameObject continueButton;
    public UILabel textLabel;
    public AnimationEvent UIAnimationController;
    public NewPlayerGuideMediator mediator;
    public void init() {
        mediator = new NewPlayerGuideMediator(this);
    }

}
