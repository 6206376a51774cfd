/*
 * Drives the role shop's scene-side behaviour: clicks on gift objects, and timed effects and state
 * resets after a role is unlocked. A ShopMediator built in init holds the shop logic, and this
 * view calls back into it. Delayed steps use Invoke by method name. Each Invoke is preceded by a
 * CancelInvoke, so a repeated trigger restarts its timer instead of stacking calls.
 */
using UnityEngine;

public class ShopView : MonoBehaviour {

	//Buttons
	public GameObject PlayButton;
	public GameObject randomUnlockRoleButton;
	public GameObject unlockButton;
	public GameObject returnHomeButton;
	public GameObject openPayButton;

	//label
	public UILabel roleName;
	public UILabel like;
	public GameObject priceContainer;
	public UILabel price;
    public GameObject needScoreContainer;
    public UILabel needScore;
    public UILabel needScoreText;
    public UICenterOnChild centerOnChild;
    public ChildCenterInScrollView childCenter;
    //Mateial
    public Material lockMaterial;

	public GameObject lockSign;
    public GameObject rolesPlant;
    public GameObject rolesContainer;
	public ShopMediator mediator;
	public AnimationEvent buttonUiAnimation;
	public UILabel unlockRoleNumberLabel;
	public GameObject noAdsButton;
	public GameObject unlockRoleEffect;
	public GameObject dragCollider;
	public Camera sceneCamera;
	
	/// <summary>
	/// Update does nothing until this has run, because it checks for a null mediator.
	/// </summary>
	public void init(){
		mediator = new ShopMediator(this);
	}

    Ray _ray;
	/// <summary>
	/// A click only counts when the mediator allows a random unlock and dragCollider is active. The
	/// ray from the cursor is tested only against the "gift" layer, up to 100 units.
	/// </summary>
	void Update(){//随机解锁角色
		if(Input.GetMouseButtonDown(0) && mediator != null && mediator.CanRandomUnlockRole() && dragCollider != null && dragCollider.activeSelf){
			_ray = sceneCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(_ray,100,1 << LayerMask.NameToLayer("gift"))) {
                mediator.OnRandomUnlockRole(null);
            }

		}
	}

    public void PlayUnlockRoleEffect() {
        // Turning the effect off and then on restarts it when it is already showing. Cancelling
        // the pending hide stops an older timer from ending the new play early.
        unlockRoleEffect.SetActive(false);
        unlockRoleEffect.SetActive(true);
        CancelInvoke("HideEffect");
        Invoke("HideEffect", 5);
    }

    private void HideEffect() {
        CancelInvoke("HideEffect");
        unlockRoleEffect.SetActive(false);
    }

	/// <summary>
	/// Waits 0.8 s before applying the lock state. This debounces repeated calls, and the state is
	/// then read from whichever child is centred when the timer fires.
	/// </summary>
	public void UnlockRoleMode(){
		CancelInvoke("WaitUnlockRoleMode");
		Invoke("WaitUnlockRoleMode",0.8f);
	}
	
	public void WaitUnlockRoleMode(){
		CancelInvoke("WaitUnlockRoleMode");
		mediator.SetRoleLockState(childCenter.centerChild.transform);
	}
	
	/// <summary>
	/// Fixed timeline from the call: roles move at 1.6 s, the gift and buttons are restored at 1.8
	/// s, and the effect is hidden at 3 s.
	/// </summary>
	public void RandomUnlockRoleEffect() {

        Main.instance.playerCube.gainGiftEffect.transform.position = Vector3.zero;
        Main.instance.playerCube.gainGiftEffect.SetActive(false);
        Main.instance.playerCube.gainGiftEffect.SetActive(true);

        CancelInvoke("EffectPlayOver");
        Invoke("EffectPlayOver", 3f);

        CancelInvoke("MoveRolesToNextPosition");
        Invoke("MoveRolesToNextPosition", 1.6f);

        CancelInvoke("ResetRandomUnlockRoleGift");
        Invoke("ResetRandomUnlockRoleGift",1.8f);
    }

    private void EffectPlayOver() {
        Main.instance.playerCube.gainGiftEffect.SetActive(false);
    }

    private void MoveRolesToNextPosition() {
        mediator.MoveAllRolesToNextPosition();
    }
    /// <summary>
    /// Listeners, dragCollider and the named child under childCenter are re-enabled here, which
    /// lets the player click the gift again.
    /// </summary>
    private void ResetRandomUnlockRoleGift() {
        mediator.AddButtonsListner();
        dragCollider.SetActive(true);
        buttonUiAnimation.Play();
        Transform tf = childCenter.transform.FindChild("8866");
        tf.gameObject.SetActive(true);
    }
}
