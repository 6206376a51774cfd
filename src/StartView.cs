/*
 * Holds the Inspector references for the start screen and creates its StartMediator in Awake. The
 * mediator wires the buttons and reads the saved gift time before any Start method runs.
 */
using UnityEngine;
using Heyzap;
public class StartView : MonoBehaviour {
    public GameObject editLevelButton;
    public GameObject settingButton;
    public GameObject everyPlayButton;
    public GameObject commentButton;
    public GameObject rankingButton;
    public GameObject shopButton;

    public AudioSource backgroundMusic;

	public GameObject startButton;
	public GameObject gameLogo;
	public AnimationEvent buttonAnimation;
    public AnimationEvent logoAnimation;
    
    public Camera sceneCamera;


    public GameObject timeGiftContainer;
    public GameObject timeGift;
    public UILabel timeCountDown;

    public GameObject newRoleTips;
    public StartMediator mediator;

    public GameObject rankingIcon;
    public GameObject shareIcon;
    public GameObject rateIcon;

    private float hideGiftTime;

	private void Awake()
	{
		// The mediator's constructor reads the button fields at once, so they must already be
		// assigned here.
		mediator = new StartMediator(this);

	}
}
