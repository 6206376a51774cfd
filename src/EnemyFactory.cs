/*
 * Sends a stream of enemies toward the player and tracks level score bands. Awake sets the static
 * instance and parses the per-grade enemy tables from compact form strings. StartWork registers
 * Tick with Main.TickInv at TICK_TIME. Tick waits while firstEnemyController holds an enemy, and
 * SEND_INTERVAL after the slot clears, SendNextEnemy takes the next enemy from EnemyManager by id
 * and wires its jumped and passed callbacks. A jump frees the slot and, outside grade 0, advances
 * level progress, which can queue a gold gift. Grade 0 is the guide, which shows tips and ends
 * through EndGuide.
 */
using UnityEngine;
using System.Collections.Generic;

// Holds the enemy forms of each grade and the object pool, and sends the enemies of the current
// grade toward the player one after another while the game runs.
public class EnemyFactory : MonoBehaviour
{
    // The values index boxPath.
    public enum ObjectType
    {
        /// <summary>
        /// CONTAINER starts at 0 and the rest follow in order, so (ObjectType)i pairs with
        /// boxPath[i].
        /// </summary>
        CONTAINER = 0,
        BOX1,
        TWO_BOX1,
        THREE_BOX1,
        AIR_BOX,
        BOMB_BOX,
        SNACK_PLANT,
        SNACK,
        SNACK_DOWN,
        AIR_SNACK,
        AIR_SNACK_STRUT,
        JUMP_POINT,
        AIR_JUMP_POINT,
        GOLD,
        Spring,
        GUIDE_JUMP_POINT,
        CoinGIFT,
        GIFT,
    }

    /// <summary>
    /// Set in Awake; the static DestroyEnemy and GetForceBy go through it.
    /// </summary>
    public static EnemyFactory instance;

    /// <summary>
    /// Eighteen resource paths, one per ObjectType and in the same order; a new type needs its path
    /// at the matching position.
    /// </summary>
    public string[] boxPath = new string[] {
        "enemys/container", "enemys/box1", "enemys/twoBox1", "enemys/threeBox1", "enemys/airBox",
        "enemys/bombBox", "enemys/snackPlant", "enemys/snack", "enemys/snackDown", "enemys/airSnack",
        "enemys/airSnackStrut", "enemys/jumpPoint", "enemys/airJumpPoint", "enemys/gold", "enemys/spring",
        "enemys/guideJumpPoint", "enemys/coinGift", "enemys/gift"
    };

    // Spawn points by createPositionId: 0 right of the player, 1 left of it (turned 180 on y).
    // Enemies move along their point's local -x, so their forms trail behind them.
    public Transform rightStartPoint;
    public Transform leftStartPoint;

    // Grade 0 is the guide's, then grades 1 to 5 as Main.OnGainScore sets them.
    public List<List<EnemyVo>> enemyLevelVos = new List<List<EnemyVo>>();
    /// <summary>
    /// Gift enemies are sent in place of a table enemy. Their ids, 1000 and 0, lie outside the
    /// table ids built as grade*100+n, which reach at most 506.
    /// </summary>
    public EnemyVo goldGift1;
    public EnemyVo roleGift;

    // The enemy on its way to the player, not yet jumped; the next one waits for it.
    public Enemy firstEnemyController;

    /// <summary>
    /// Current level, starting at 1; each level spans LEVEL_SCORE points of Main.instance.score.
    /// </summary>
    public int levelIndex = 1;
    /// <summary>
    /// Score band of the level, set by SetLevelScore: levelIndex 3 gives mixScore 20 and maxScore
    /// 30.
    /// </summary>
    public int mixScore = 0;
    public int maxScore = 0;
    /// <summary>
    /// Scores that queue a gold gift; there is one per level, at its middle (25 for level 3).
    /// </summary>
    public List<int> goldsIndexList = new List<int>();

    private const int LEVEL_SCORE = 10;
    private const float TICK_TIME = 0.05f;
    private const float SEND_INTERVAL = 0.5f;
    private const float GUIDE_TIP_TIME = 1f;

    // The tip shown on each guide enemy, then the last one when the guide ends.
    private string[] guideTips = new string[] { "guideTips1", "guideTips2", "guideTips3", "guideTips4" };
    private const string GUIDE_OVER_TIPS = "guideTips5";

    /// <summary>
    /// Every instance ever created, searched linearly by type and isWorking.
    /// </summary>
    private List<PoolObjectVo> _pool = new List<PoolObjectVo>();
    /// <summary>
    /// Index into enemyLevelVos; 0 is the guide.
    /// </summary>
    private int _grade = 0;
    /// <summary>
    /// Count of table sends since the grade was set. It is taken modulo the table size, so the
    /// table repeats.
    /// </summary>
    private int _enemyIndex = 0;
    /// <summary>
    /// Seconds since the last send or jump, increased only by unpaused ticks.
    /// </summary>
    private float _time = 0;
    private bool _isWorking = false;
    private bool _isPause = false;
    /// <summary>
    /// Makes each guide enemy show its tip only once.
    /// </summary>
    private bool _isTipShown = false;
    /// <summary>
    /// Queued by AddRoleGiftBy and UpdateLevelProgress; a queued role gift goes out before a gold
    /// gift.
    /// </summary>
    private bool _isRoleGiftNext = false;
    private bool _isGoldGiftNext = false;

    void Awake()
    {
        instance = this;
        initEnemyInfos();
    }

    // Columns split by '|', cells of a column by ',' from the ground up (Enemy.SUB_ENEMY_TYPE).
    private void initEnemyInfos()
    {
        // Grades 0 to 5 get their lists before AddEnemy indexes them.
        for (int grade = 0; grade <= 5; grade++)
            enemyLevelVos.Add(new List<EnemyVo>());

        // Each form splits into columns and then cells, parsed as integers: "7|0|1,1" becomes
        // [[7],[0],[1,1]]. Speed rises from 7 in grade 0 to 12 in grade 5.
        AddEnemy(0, 7, "600|0|1");
        AddEnemy(0, 7, "11");
        AddEnemy(0, 7, "9|9|9");
        AddEnemy(0, 7, "7|0|1,1");

        AddEnemy(1, 8, "1");
        AddEnemy(1, 8, "1|0|0|1");
        AddEnemy(1, 8, "9|9|1");
        AddEnemy(1, 8, "11");
        AddEnemy(1, 8, "1|1");
        AddEnemy(1, 8, "90|0|1,1");

        AddEnemy(2, 9, "111");
        AddEnemy(2, 9, "1|11");
        AddEnemy(2, 9, "12");
        AddEnemy(2, 9, "0,2|1");
        AddEnemy(2, 9, "9|820|9");
        AddEnemy(2, 9, "4|4");

        AddEnemy(3, 10, "11|1");
        AddEnemy(3, 10, "3|0|1");
        AddEnemy(3, 10, "0,0,5|1");
        AddEnemy(3, 10, "801");
        AddEnemy(3, 10, "0,8|0|111");
        AddEnemy(3, 10, "12|1");

        AddEnemy(4, 11, "111|1");
        AddEnemy(4, 11, "12|12");
        // positionId 1 spawns this enemy from leftStartPoint instead of the right point.
        AddEnemy(4, 11, "4|1|4", 1);
        AddEnemy(4, 11, "0,6|11");
        AddEnemy(4, 11, "41|1");
        AddEnemy(4, 11, "11", 1);

        AddEnemy(5, 12, "111|111");
        AddEnemy(5, 12, "12|0|111");
        AddEnemy(5, 12, "4|4|4");
        AddEnemy(5, 12, "90|0|0|111|1");
        AddEnemy(5, 12, "802");
        AddEnemy(5, 12, "111", 1);

        // The role gift's id 0 names its container "0", which GiftCollider looks for.
        roleGift = ParshEnemyVo(0, 0, 8, "810");
        goldGift1 = ParshEnemyVo(1000, 0, 8, "800");
    }

    private void AddEnemy(int grade, float speed, string form, int positionId = 0)
    {
        List<EnemyVo> vos = enemyLevelVos[grade];
        // Ids are grade*100 plus the 1-based position, so the third enemy of grade 2 gets 203.
        vos.Add(ParshEnemyVo(grade * 100 + vos.Count + 1, positionId, speed, form));
    }

    private EnemyVo ParshEnemyVo(int id, int positionId, float speed, string form)
    {
        EnemyVo vo = new EnemyVo();
        vo.enemyId = id;
        vo.createPositionId = positionId;
        vo.moveSpeed = speed;
        // A cell that is not an integer makes int.Parse throw, so a form may hold only digits,
        // commas and bars.
        foreach (string column in form.Split('|'))
        {
            List<int> cells = new List<int>();
            foreach (string cell in column.Split(','))
                cells.Add(int.Parse(cell));
            vo.formInfo.Add(cells);
        }
        return vo;
    }

    // Every enemy of grades 1 and up, in a new list.
    public List<EnemyVo> GetAllEnemys()
    {
        List<EnemyVo> vos = new List<EnemyVo>();
        // Starts at 1, so the guide's enemies are left out.
        for (int grade = 1; grade < enemyLevelVos.Count; grade++)
            vos.AddRange(enemyLevelVos[grade]);
        return vos;
    }

    //pool
    public static GameObject GetObjectSourceBy(string path)
    {
        // A missing prefab is logged and null is returned.
        GameObject source = Resources.Load(path) as GameObject;
        if (source == null)
            Debug.LogError("missing enemy prefab: " + path);
        return source;
    }

    public void InitObjectPool()
    {
        // One free object of each type to start with; the pool grows on demand.
        _pool.Clear();
        // Each type with a loadable prefab gets one instance, which is created and released at
        // once, so the pool starts with one idle object per type.
        for (int i = 0; i < boxPath.Length; i++)
        {
            if (GetObjectSourceBy(boxPath[i]) != null)
                AddObjectToPool(GetObjectInPool((ObjectType)i));
        }
    }

    public GameObject GetObjectInPool(ObjectType type)
    {
        // The first idle instance of the type is reused. Entries whose object was destroyed
        // compare equal to null and are passed over.
        foreach (PoolObjectVo vo in _pool)
        {
            if (vo.type == type && !vo.isWorking && vo.poolObject != null)
            {
                vo.isWorking = true;
                return vo.poolObject;
            }
        }

        // With no idle instance, a new one is made under this factory and recorded as in use.
        GameObject poolObject = GameObject.Instantiate(GetObjectSourceBy(boxPath[(int)type]));
        poolObject.transform.parent = transform;
        PoolObjectVo newVo = new PoolObjectVo();
        newVo.type = type;
        newVo.isWorking = true;
        newVo.poolObject = poolObject;
        _pool.Add(newVo);
        return poolObject;
    }

    public GameObject GetEnemySubCube()
    {
        return GetObjectInPool(ObjectType.BOX1);
    }

    public void AddObjectToPool(GameObject poolObject)
    {
        // Marks the matching entry idle. An object the pool did not create is still hidden and
        // parented here, but it is never handed out.
        foreach (PoolObjectVo vo in _pool)
        {
            if (vo.poolObject == poolObject)
                vo.isWorking = false;
        }
        poolObject.SetActive(false);
        poolObject.transform.parent = transform;
    }

    //levels
    public void SetLevelGrade(int grade)
    {
        // Setting the same grade keeps _enemyIndex; a new grade starts its table from the first
        // enemy.
        if (grade == _grade)
            return;
        _grade = grade;
        _enemyIndex = 0;
    }

    private void SetLevelScore()
    {
        mixScore = (levelIndex - 1) * LEVEL_SCORE;
        maxScore = levelIndex * LEVEL_SCORE;
        goldsIndexList.Clear();
        // LEVEL_SCORE / 2 is integer division, giving 5 points into the band.
        goldsIndexList.Add(mixScore + LEVEL_SCORE / 2);
    }

    private void ShowLevel()
    {
        SetLevelScore();
        Main.instance.mainUIMediator.UpdateLevel(levelIndex, _grade);
        Main.instance.mainUIMediator.ShowLevelText();
    }

    // After each gained point: the next level at maxScore, a gold gift at a gold score.
    private void UpdateLevelProgress()
    {
        // Example: level 1 has maxScore 10 and gold score 5. At score 5 a gold gift is queued; at
        // 10 the level becomes 2, with band 10 to 20 and gold score 15. The gold check runs after
        // ShowLevel, so it uses the new level's list.
        int score = Main.instance.score;
        if (score >= maxScore)
        {
            levelIndex++;
            ShowLevel();
        }
        if (goldsIndexList.Contains(score))
            _isGoldGiftNext = true;
        Main.instance.ResetLevelProgress();
    }

    public void AddRoleGiftBy(int roleId)
    {
        // roleGift is a single shared EnemyVo, so a later call overwrites the id of a role gift
        // not yet sent. The gift only goes out in grades above 0.
        roleGift.giftRoleId = roleId;
        _isRoleGiftNext = true;
    }

    //work
    public void StartWork()
    {
        // Returns any enemies still in use before the run restarts; _grade and levelIndex are
        // kept.
        ClearEnemys();
        _enemyIndex = 0;
        _time = 0;
        _isPause = false;
        _isWorking = true;
        // The guide shows no level text; other grades recompute the score band from levelIndex and
        // show it.
        if (_grade == 0)
        {
            Main.instance.mainUIMediator.HideLevelText();
        }
        else
        {
            ShowLevel();
            Main.instance.ResetLevelProgress();
        }
        // Registers Tick to run at TICK_TIME (0.05 s) until StopWork cancels it.
        Main.instance.TickInv(Tick, TICK_TIME);
    }

    public void StopWork()
    {
        _isWorking = false;
        Main.instance.CancelTickInv();
        foreach (Enemy enemy in EnemyManager.enemys.Values)
        {
            if (enemy.isUsing)
                enemy.StopMove();
        }
    }

    /// <summary>
    /// Halts moving enemies but keeps the tick registered; Tick returns early while _isPause is
    /// set.
    /// </summary>
    public void Pause()
    {
        _isPause = true;
        foreach (Enemy enemy in EnemyManager.enemys.Values)
        {
            if (enemy.isUsing)
                enemy.StopMove();
        }
    }

    public void Continue()
    {
        _isPause = false;
        // The flag clears even when the factory is stopped, but enemies only resume while it is
        // working.
        if (!_isWorking)
            return;
        foreach (Enemy enemy in EnemyManager.enemys.Values)
        {
            if (enemy.isUsing)
                enemy.ContinueMove();
        }
    }

    public void ClearEnemys()
    {
        foreach (Enemy enemy in EnemyManager.enemys.Values)
        {
            if (enemy != null && enemy.isUsing)
                EnemyManager.SetEnemyById(enemy);
        }
        // Cleared so the next run's Tick is not held waiting for an enemy that was returned.
        firstEnemyController = null;
    }

    // A jumped enemy that reached the end goes back to EnemyManager.
    public static void DestroyEnemy(Enemy enemy)
    {
        // Frees the send slot if the returned enemy still held it.
        if (instance.firstEnemyController == enemy)
            instance.firstEnemyController = null;
        EnemyManager.SetEnemyById(enemy);
    }

    private void Tick()
    {
        if (!_isWorking || _isPause)
            return;
        _time += TICK_TIME;

        // While an enemy holds the slot nothing is sent; only the guide's tip check runs.
        if (firstEnemyController != null)
        {
            // In the guide each enemy stops the level once on its way, with its tip.
            if (_grade == 0 && !_isTipShown && _time >= GUIDE_TIP_TIME)
            {
                _isTipShown = true;
                // _enemyIndex was already incremented on send, so the first guide enemy (index 1)
                // shows guideTips1 and the fourth shows guideTips4.
                Main.instance.guideMediator.Show(guideTips[(_enemyIndex - 1) % guideTips.Length]);
            }
            return;
        }

        // With the slot free, the next enemy goes out once SEND_INTERVAL (0.5 s, about ten ticks)
        // has passed since the slot cleared.
        if (_time >= SEND_INTERVAL)
            SendNextEnemy();
    }

    private void SendNextEnemy()
    {
        List<EnemyVo> vos = enemyLevelVos[_grade];
        // The guide table plays only once: after its four enemies the guide ends instead of
        // wrapping.
        if (_grade == 0 && _enemyIndex >= vos.Count)
        {
            EndGuide();
            return;
        }

        EnemyVo vo;
        // Gifts are sent only outside the guide and do not advance _enemyIndex, so the table
        // resumes where it was.
        bool isGift = _grade > 0 && (_isRoleGiftNext || _isGoldGiftNext);
        if (isGift)
            vo = _isRoleGiftNext ? roleGift : goldGift1;
        else
            vo = vos[_enemyIndex % vos.Count];

        Enemy enemy = EnemyManager.GetEnemyById(vo.enemyId);
        if (!isGift)
            _enemyIndex++;
        // With no enemy available, a table enemy is skipped for good because the index already
        // moved, while a gift flag stays set. _time is not reset, so the next tick tries again.
        if (enemy == null)
            return;
        if (vo == roleGift)
            _isRoleGiftNext = false;
        else if (vo == goldGift1)
            _isGoldGiftNext = false;

        // Each send renames, resets and rewires the enemy, since EnemyManager may hand back one
        // used before; the lambdas capture this enemy.
        enemy.gameObject.name = vo.enemyId.ToString();
        enemy.isUsing = true;
        enemy.IsJumpedOfPlayer = false;
        enemy.PlayerJumpedCallback = () => OnEnemyJumped(enemy);
        enemy.InSideCallback = () => OnEnemyInSide(enemy);
        enemy.Activity();
        firstEnemyController = enemy;
        _time = 0;
        _isTipShown = false;
    }

    private void OnEnemyJumped(Enemy enemy)
    {
        // Callbacks from an enemy that no longer holds the slot are ignored.
        if (firstEnemyController != enemy)
            return;
        firstEnemyController = null;
        _time = 0;
        // Guide jumps do not count toward levels.
        if (_grade > 0)
            UpdateLevelProgress();
    }

    // The enemy passed the player without being jumped (coins, gifts): it is done.
    private void OnEnemyInSide(Enemy enemy)
    {
        if (firstEnemyController == enemy)
        {
            firstEnemyController = null;
            _time = 0;
        }
        // The enemy is returned even when it did not hold the slot.
        EnemyManager.SetEnemyById(enemy);
    }

    // The guide's last enemy is done: the next LevelPlay (the last tip's continue) starts a run.
    private void EndGuide()
    {
        // Stops the tick and every moving enemy before the final tip is shown.
        StopWork();
        Main.instance.needGuide = false;
        Main.instance.guideMediator.Show(GUIDE_OVER_TIPS);
    }

    //positions
    public Transform GetEnemyTargetTransformBy(int positionId)
    {
        // Any id other than 1 uses the right start point.
        return positionId == 1 ? leftStartPoint : rightStartPoint;
    }

    public static Vector3 GetForceBy(int positionId, float speed)
    {
        Transform target = instance.GetEnemyTargetTransformBy(positionId);
        // Rotates local -x by the point's local rotation. Speed 8 gives (-8,0,0) on an unturned
        // right point and (8,0,0) on the left point, which is turned 180 degrees on y.
        return target.localRotation * Vector3.left * speed;
    }
}
