/*
 * When the player touches a gift that has a parent, this fills in the gift's GiftVo and passes it
 * to the player's CubeController.
 */
using UnityEngine;

public class GiftCollider : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
    void OnTriggerEnter(Collider collision)
    {
        if (gameObject.transform.parent == null)
        {
            return;
        }
        if (collision.gameObject.tag.CompareTo("Player") == 0)
        {
            CubeController controller = collision.gameObject.GetComponent<CubeController>();
            GiftVo giftVo = gameObject.GetComponent<GiftVo>();

            // Only a role gift under a parent named "0" takes its role id from that enemy's vo.
            if (transform.parent != null && transform.parent.name == "0" && giftVo.type == GiftVo.GIFT_TYPE.ROLE)
            {
                EnemyVo enemyVo = transform.parent.GetComponent<Enemy>().enemyVo;
                giftVo.roleId = enemyVo.giftRoleId;
            }
            // The gold reward is levelIndex minus one, but at least 1: levelIndex 1 gives 1, and
            // levelIndex 5 gives 4.
            giftVo.goldCount = EnemyFactory.instance.levelIndex - 1;
            if (giftVo.goldCount <= 0) { giftVo.goldCount = 1; }

            controller.CollisionGift(gameObject, giftVo);
        }
    }
}
