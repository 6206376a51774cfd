/*
 * Keeps a pool of Enemy objects keyed by enemy id, built once by InitAllEnemys from the factory's
 * enemy lists plus two gift entries. GetEnemyById hands out an idle entry, and SetEnemyById takes
 * it back, hiding it and parking it at initPosition. isBeforehandBuild decides whether Build runs
 * at init or at each hand-out, and whether a returned enemy gets ResetBuild or Destroy, so it
 * should be set before InitAllEnemys.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager
{
    /// <summary>
    /// Holds one entry per enemyId; a later vo with the same id replaces the earlier entry.
    /// </summary>
    public static Dictionary<int, Enemy> enemys = new Dictionary<int, Enemy>();

    public static bool isBeforehandBuild = true;

    private static Vector3 initPosition = new Vector3(0, 300, 0);

    public static void InitAllEnemys()
    {
        List<EnemyVo> tmpVos = EnemyFactory.instance.GetAllEnemys();
        tmpVos.AddRange(EnemyFactory.instance.enemyLevelVos[0]);
        tmpVos.Add(EnemyFactory.instance.goldGift1);
        tmpVos.Add(EnemyFactory.instance.roleGift);
        for (int i = 0; i < tmpVos.Count; i++)
        {
            EnemyVo vo = tmpVos[i];
            // GetEnemy activates the pooled container, and it is hidden again below once it is set
            // up.
            GameObject enemyContainer = EnemyManager.GetEnemy();
            Enemy enemy = enemyContainer.GetComponent<Enemy>();
            if (enemy == null)
            {
                enemy = enemyContainer.AddComponent<Enemy>();
            }
            enemy.Init(vo);
            if (EnemyManager.isBeforehandBuild)
            {
                enemy.Build();
            }
            enemy.gameObject.SetActive(false);
            enemyContainer.transform.position = EnemyManager.initPosition;
            EnemyManager.enemys[vo.enemyId] = enemy;
        }
    }

    /// <summary>
    /// Returns null for an unknown id or for one whose isUsing is set; with isBeforehandBuild
    /// false, the enemy is built here instead of at init.
    /// </summary>
    public static Enemy GetEnemyById(int id)
    {
        if (EnemyManager.enemys.ContainsKey(id))
        {
            Enemy enemy = EnemyManager.enemys[id];
            if (enemy.isUsing)
            {
                return null;
            }
            if (!EnemyManager.isBeforehandBuild)
            {
                enemy.Build();
            }
            return enemy;
        }
        return null;
    }

    public static void SetEnemyById(Enemy enemy)
    {
        enemy.IsJumpedOfPlayer = false;
        enemy.isUsing = false;
        enemy.gameObject.SetActive(false);
        if (!EnemyManager.isBeforehandBuild)
        {
            enemy.Destroy();
        }
        else
        {
            enemy.ResetBuild();
        }
        enemy.transform.position = EnemyManager.initPosition;
    }

    public static GameObject GetEnemy()
    {
        GameObject enemy = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CONTAINER);
        enemy.SetActive(true);
        return enemy;
    }
}
