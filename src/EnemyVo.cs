using System.Collections.Generic;

// Serializable so the enemy tables can be shown in the inspector.
[System.Serializable]
public class EnemyVo
{
    public int enemyId;

    // formInfo[x] is one column of the enemy along its path, its cells (Enemy.SUB_ENEMY_TYPE)
    // stacked from the ground up.
    public List<List<int>> formInfo = new List<List<int>>();

    public int createPositionId;

    public float moveSpeed;

    // The role a ROLE_GIFT enemy unlocks; GiftCollider reads it from the container named "0".
    public int giftRoleId;
}
