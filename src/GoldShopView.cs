/*
 * Holds the gold shop's inspector-assigned buttons and labels; init creates a GoldShopMediator
 * over this view, and mediator stays null until init is called.
 */
using UnityEngine;

public class GoldShopView : MonoBehaviour {

    public GameObject playVideoButton;
    public GameObject playVideoPlant;
    public GameObject closeButton;
    public GameObject purchaseButton1;
    public GameObject purchaseButton2;
    public GameObject purchaseButton3;
    public GameObject purchaseButton4;

    public GoldShopMediator mediator;
    public AnimationEvent buttonAnimation;
    public UILabel titleText;
    public UILabel watchVideoText;
    public UILabel moreText;
    public void init(){
        mediator = new GoldShopMediator(this);
    }
}
