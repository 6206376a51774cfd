/*
 * Holds the game-over screen's buttons and labels; init builds the GameOverMediator that wires and
 * drives them.
 */
using UnityEngine;

public class GameOverView : MonoBehaviour {

    public GameObject restartButton;
    public GameObject homeButton;
    public GameObject rateButton;
    public GameObject shareVidoeButton;

    public UILabel scoreLabel;
    public UILabel bestLabel;
    public UILabel scoreText;
    public UILabel bestText;

    public GameOverMediator mediator;

    public void init() {
        mediator = new GameOverMediator(this);
    }
}
