/*
 * Drives the player cube through a run. Taps reach PlayerJump, which allows at most two jumps
 * before the cube touches something outside an Enemy. Bounce clears vertical speed and adds upward
 * force, and the public Collision methods let other code report jump points, springs, score zones
 * and gifts. A solid hit on any part of an Enemy calls RoleOver, which sets isRoleOver, shows the
 * bomb effect and fires RoleOverCallback; after that every handler returns early. Awake must run
 * before ResetInit, because ResetInit restores the pose captured there and reloads the selected
 * role's model.
 */
using UnityEngine;

// The player: jumps on taps, gains score over enemies, collects coins and gifts, and ends the run
// on a box or spike.
public class CubeController : MonoBehaviour
{
    /// <summary>
    /// Force for a normal jump; springs use 1.5 times it, which is 750 with the default.
    /// </summary>
    public float jumpForce = 500f;

    public GameObject playerShadows;
    public GameObject gainGiftEffect;
    public GameObject boxBombEffect;

    public Rigidbody playerRigidbody;

    /// <summary>
    /// Only PlayerJump reads this: while it is set, taps do nothing but contacts are still handled.
    /// </summary>
    public bool isPaush;
    /// <summary>
    /// Set by RoleOver; while it is true, jumps, bounces, collisions, triggers, score and gifts are
    /// all ignored.
    /// </summary>
    public bool isRoleOver;

    /// <summary>
    /// Invoked from RoleOver after the bomb effect is shown, and skipped when null.
    /// </summary>
    public System.Action RoleOverCallback;
    public System.Action<int> GainScoreCallback;

    // 0 on the ground, 1 after a jump, 2 after the double jump.
    private int _jumpCount = 0;
    private Vector3 _startPosition;
    private Quaternion _startRotation;
    /// <summary>
    /// The role model instance and the resource name it came from; ShowRoleModel compares this name
    /// so it does not reload the same role.
    /// </summary>
    private GameObject _roleModel;
    private string _roleModelName;

    void Awake()
    {
        // Replaces any inspector value with the Rigidbody on this object.
        playerRigidbody = GetComponent<Rigidbody>();
        _startPosition = transform.position;
        _startRotation = transform.rotation;
    }

    public void ResetInit()
    {
        // Reactivated first, so a deactivated cube is back before it is moved.
        gameObject.SetActive(true);
        transform.position = _startPosition;
        transform.rotation = _startRotation;
        playerRigidbody.velocity = Vector3.zero;
        _jumpCount = 0;
        gainGiftEffect.SetActive(false);
        boxBombEffect.SetActive(false);
        ShowRoleModel();
    }

    void ShowRoleModel()
    {
        PlayerModelVo role = Main.instance.currentSelectRole;
        // A null selection keeps whatever model is shown, and a name equal to the loaded one
        // returns without a reload.
        if (role == null || role.modelResoundName == _roleModelName)
            return;

        if (_roleModel != null)
            Destroy(_roleModel);
        _roleModel = null;
        // The name is recorded before the load, so if the resource is missing the cube has no
        // model until another role is chosen.
        _roleModelName = role.modelResoundName;

        // The same models the shop shows.
        GameObject model = Resources.Load("fbx/roles/" + role.modelResoundName) as GameObject;
        if (model == null)
            return;
        _roleModel = GameObject.Instantiate(model);
        _roleModel.name = "role";
        _roleModel.transform.parent = transform;
        _roleModel.transform.localPosition = Vector3.zero;
        _roleModel.transform.localScale = Vector3.one;
        _roleModel.transform.localEulerAngles = new Vector3(0, 180, 0);
        _roleModel.SetActive(true);
    }

    public void PlayerJump()
    {
        // A _jumpCount of 2 means both jumps are spent; it only drops back through a landing or a
        // bounce.
        if (isPaush || isRoleOver || _jumpCount >= 2)
            return;

        PlayerModelVo role = Main.instance.currentSelectRole;
        if (role != null)
            AudioManager.instance.Play(_jumpCount == 0 ? role.jumpSound : role.doubleJumpSound, 1);
        _jumpCount++;
        Bounce(jumpForce);
    }

    void Bounce(float force)
    {
        // Vertical speed is zeroed before the force is added, so each jump gets the same lift
        // whether the cube was falling or rising; horizontal speed is kept.
        Vector3 velocity = playerRigidbody.velocity;
        velocity.y = 0;
        playerRigidbody.velocity = velocity;
        playerRigidbody.AddForce(Vector3.up * force);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isRoleOver)
            return;

        // A box or spike of an enemy ends the run; anything else is ground to land on.
        Enemy enemy = EnemyOf(collision.transform);
        // A hit enemy is told through HealthOver before RoleOver ends the run; any other contact
        // sets _jumpCount to 0 and gives back both jumps.
        if (enemy != null)
        {
            enemy.HealthOver();
            RoleOver();
        }
        else
            _jumpCount = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        // Only triggers tagged "coin" count, and the coin must sit under an Enemy, which handles
        // the pickup through PlayerGainGold.
        if (isRoleOver || other.gameObject.tag != "coin")
            return;

        Enemy enemy = EnemyOf(other.transform);
        if (enemy != null)
            enemy.PlayerGainGold(other.gameObject);
    }

    static Enemy EnemyOf(Transform target)
    {
        // Walks from the hit transform up through its parents and returns the first Enemy found,
        // or null past the root. For example, a box cell parented under an enemy resolves to that
        // enemy.
        for (Transform t = target; t != null; t = t.parent)
        {
            Enemy enemy = t.GetComponent<Enemy>();
            if (enemy != null)
                return enemy;
        }
        return null;
    }

    void RoleOver()
    {
        isRoleOver = true;
        PlayerModelVo role = Main.instance.currentSelectRole;
        if (role != null)
            AudioManager.instance.Play(role.hitSound, 1);
        playerRigidbody.velocity = Vector3.zero;
        // The bomb effect is moved to where the cube stopped before it is shown.
        boxBombEffect.transform.position = transform.position;
        boxBombEffect.SetActive(true);
        if (RoleOverCallback != null)
            RoleOverCallback();
    }

    public void CollisionJumpPoint(GameObject jumpPoint, float force)
    {
        if (isRoleOver)
            return;
        // A bounce leaves one jump in the air.
        _jumpCount = 1;
        Bounce(force);
    }

    public void CollisionSpring(GameObject spring)
    {
        if (isRoleOver)
            return;
        _jumpCount = 1;
        // 1.5 × jumpForce; with the default 500 this is 750.
        Bounce(jumpForce * 1.5f);
    }

    public void CollisionEnemyScore(Enemy enemy)
    {
        // The flag lets each enemy score at most once per send; EnemyFactory clears it when it
        // sends the enemy again.
        if (isRoleOver || enemy == null || enemy.IsJumpedOfPlayer)
            return;
        enemy.IsJumpedOfPlayer = true;
        if (GainScoreCallback != null)
            GainScoreCallback(1);
    }

    public void CollisionGift(GameObject gift, GiftVo giftVo)
    {
        // A gift that is already hidden is ignored, so repeated contacts with the same gift count
        // once.
        if (isRoleOver || !gift.activeSelf)
            return;

        // The gift shows again when its enemy goes back to EnemyManager (Enemy.ResetBuild).
        gift.SetActive(false);
        AudioManager.instance.Play("gainCoin1", 1);
        gainGiftEffect.transform.position = gift.transform.position;
        // Switched off and then on, so the effect is enabled again even while it is still active
        // from the previous gift.
        gainGiftEffect.SetActive(false);
        gainGiftEffect.SetActive(true);

        // Any other gift type grants nothing beyond the sound and the effect.
        switch (giftVo.type)
        {
            case GiftVo.GIFT_TYPE.GOLD:
                Main.instance.mainUIMediator.PlushGold(giftVo.goldCount);
                Main.instance.mainUIMediator.ShowGainGiftGoldTips(giftVo.goldCount);
                break;
            case GiftVo.GIFT_TYPE.ROLE:
                Main.instance.UnlockRoleById(giftVo.roleId);
                // After the unlock, the shop's lock state is refreshed and the start view is
                // flagged to show a new-role tip.
                Main.instance.shopMediator.SetRoleLockStateById(giftVo.roleId);
                Main.instance.startMediator.isShowNewRoleTips = true;
                break;
            case GiftVo.GIFT_TYPE.ROLE_PAT:
                Main.instance.GainRolePat(giftVo.rolePatCount);
                break;
        }
    }
}
