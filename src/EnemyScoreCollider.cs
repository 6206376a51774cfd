/*
 * A trigger on a child of an Enemy routes each contact to that parent enemy: the player scores and
 * marks it jumped, an over-collider passes it to EnemyCollider, and an outside-collider calls
 * InSide.
 */
using UnityEngine;

public class EnemyScoreCollider : MonoBehaviour
{
    void Start()
    {

    }

    void OnTriggerEnter(Collider collision)
    {
        if (gameObject.transform.parent == null)
        {
            return;
        }
        Enemy enemy = gameObject.transform.parent.GetComponent<Enemy>();
        if (collision.gameObject.tag.CompareTo("Player") == 0)
        {
            CubeController controller = collision.gameObject.GetComponent<CubeController>();
            controller.CollisionEnemyScore(enemy);
            enemy.PlayerJumped();
        }

        if (collision.gameObject.tag.CompareTo("enemyOverCollider") == 0)
        {
            EnemyCollider enemyCollider = collision.gameObject.GetComponent<EnemyCollider>();
            enemyCollider.CollisionEnemy(enemy);
        }
        if (collision.gameObject.tag.CompareTo("enemyOutSideCollider") == 0)
        {
            // This is skipped once the player has jumped this enemy; SetEnemyById clears that
            // flag.
            if (!enemy.IsJumpedOfPlayer)
            {
                enemy.InSide();
            }
        }
    }
}
