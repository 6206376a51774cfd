/*
 * Holds the inspector references for the main HUD and builds its MainUIMediator in Awake, so the
 * mediator exists before any Start runs. Two handlers turn normalized values into global gravity
 * and the player's jump force, echoing each value on a label.
 */
using UnityEngine;

public class MainUIView : MonoBehaviour
{
    public GameObject playerScoreObject;
    public UILabel playerScore;
    public UILabel goldCountLabel;

    public MainUIMediator mediator;
    
    public UILabel gravityLabel;
    public UILabel speedLabel;

    public CubeController playerJumpController;
    public LevelProgressCompotent levelProgress;

    public Animator scoreAnimator;
    public AnimationEvent scoreEvent;
    public AnimationEvent levelEvent;

    public AnimationEvent gainGoldsEvent;
    public GameObject gainGoldsTips;

    public GameObject clickCollider;

    public Animator gainGoldAnimator;

    public UILabel gainGoldLabel;

    public UILabel logLabel;

    public GameObject soundButton;

    public AudioSource backgroundMusic;

    public GameObject transformBackground;

    public UILabel levelLabelText;
    public UILabel levelLabel;
    public GameObject levelObject;
    // Use this for initialization
    void Start()
    {
    }

    void Awake()
    {
        mediator = new MainUIMediator(this);
    }

    public void updateGravityProgress(float value)
    {
        // For example, 0.5 becomes -100. This sets Physics.gravity globally, so every rigidbody is
        // affected, not just the player.
        float result = - 200 * value;
        gravityLabel.text = string.Format("{0}", result);
        Physics.gravity = new Vector3(0, result, 0);
    }

    public void updateSpeed(float value)
    {
        // For example, 0.2 becomes a jump force of 2000.
        float result =  10000 * value;
        speedLabel.text = string.Format("{0}", result);

        playerJumpController.jumpForce = result;
    }
}
