/*
 * Builds a moving obstacle group from a grid of integer codes in EnemyVo.formInfo, taking one
 * pooled object from EnemyFactory for each non-empty cell. Init stores the data and resets the
 * flags. Build lays the pieces out once until Destroy clears the guard, then places the score
 * collider. Activity snaps the group to its spawn transform and starts Update's constant-velocity
 * motion. HealthOver hands the pieces over to physics, and Destroy returns every tracked piece to
 * the pool. Jump, inside and coin events from other components are forwarded through stored
 * callbacks and the shared Main and EnemyFactory singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
	
	/// <summary>
	/// These are the integer codes stored in formInfo cells, and BuildCubeForm casts each cell to
	/// this enum. Multi-digit codes such as 11, 111 and 41 are variants of the single-digit types.
	/// </summary>
	public enum SUB_ENEMY_TYPE{
		
		SPACE = 0,
		BOX = 1,//箱子
		TWO_BOX = 11,//箱子(2件套)
		THREE_BOX = 111,//箱子(3件套)
		BOMB_BOX = 12,//炸弹箱子
		
		AIR_BOX = 2,//漂浮箱子
		
		SNACK_PLANT = 3,//植物,this
		SNACK = 4,//地面尖刺,this
		SNACK_DOWN = 41,
		AIR_SNACK = 5,//吊落尖刺,this
		AIR_SNACK_STRUT = 6,//悬空粗尖刺,this
		
		JUMP_POINT = 7,//地面的跳板,this
		AIR_JUMP_POINT = 8,//悬空的跳板,this
		
		COIN = 9,//地面金币,this
		Spring = 90,//弹簧,this
		
		GOLD_GIFT1 = 800,
		GOLD_GIFT2 = 801,
		GOLD_GIFT3 = 802,
		
		ROLE_GIFT = 810,//新英雄,this
		ROLE_PAT_GIFT = 820,//分身
		
		GUIDE_JUMP_POINT = 600,//引导用的跳板
		
	};
	
	public bool isUsing;
	/// <summary>
	/// Pieces owned by this enemy while built; Destroy and PlayerGainGold return them to the pool.
	/// </summary>
	public List<GameObject> subCubes = new List<GameObject>();
	public EnemyVo enemyVo;
	/// <summary>
	/// Cleared by Init; EnemyCollider only destroys enemies whose flag is set.
	/// </summary>
	public bool IsJumpedOfPlayer;
	private bool isBuild;		
	public Vector3 velocity;
	float cubeWidth = 1.3f;
	float cubeHeight = 1.3f;
	/// <summary>
	/// Gates movement in Update; StopMove and ContinueMove toggle it without changing velocity.
	/// </summary>
	bool _isStart;
	Transform enemyScoreCollision;
	public bool isHealthOver;

	System.Action _jumpedCallback;
	System.Action _inSideCallback;

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// A new empty list replaces subCubes without pooling any pieces from the old one, so those
	/// pieces are no longer tracked here.
	/// </summary>
	public void Init(EnemyVo enemyVo)
	{
		this.enemyVo = enemyVo;
		IsJumpedOfPlayer = false;
		_isStart = false;

		subCubes = new List<GameObject>();
	}

	public void Build()
	{
		if(isBuild)
		{
			return;
		}
		isBuild = true;
		BuildCubeForm(enemyVo.formInfo);
	}

	/// <summary>
	/// Walks direct children, including the score collider, and reactivates any that were hidden,
	/// such as coins hidden by PlayerGainGold. Spring animation transforms go back to unit scale
	/// and the origin.
	/// </summary>
	public void ResetBuild()
	{
		int childCount = this.transform.childCount;
		for(int index=0;index<childCount;index++)
		{
			GameObject child = this.transform.GetChild(index).gameObject;
			if(child.tag == "spring")
			{
				Transform _springTrans = child.GetComponent<SpringCollider>().animation.gameObject.transform;
				_springTrans.localScale = Vector3.one;
				_springTrans.localPosition = Vector3.zero;
			}

			if(!child.activeSelf)
			{
				child.SetActive(true);
			}
		}
	}
	// Update is called once per frame
	void Update () {
		if(_isStart)
		{
			// velocity is in world units per second, so motion is frame-rate independent.
			transform.position += velocity * Time.deltaTime;
		}
	}

	public void Activity()
	{
		gameObject.SetActive(true);
		// The transform is reset before the velocity is set, so each activation starts from the
		// spawn point for createPositionId.
		ResetTransform();
		Vector3 _velocity = EnemyFactory.GetForceBy(enemyVo.createPositionId,enemyVo.moveSpeed);
		StartMove(_velocity);
	}

	public void StopMove()
	{
		_isStart = false;
	}
	public void ContinueMove()
	{
		_isStart = true;
	}

	void StartMove(Vector3 velocity)
	{
		this.velocity =velocity;
		_isStart = true;
	}

	/// <summary>
	/// The outer index is passed as CreateSubObjectByLocation's rowIndex argument, but that method
	/// uses it for x, while the inner index becomes y. Worked example: cell [2][3] lands at x =
	/// 2.6, y = 3.9, or y = 5.4 for a coin, whose vertical step is 1.8.
	/// </summary>
	void BuildCubeForm(List<List<int>> enemyFormInfo)
	{

		for (int rowIndex = 0; rowIndex < enemyFormInfo.Count; rowIndex ++) {

			List<int> subCubeInfo = enemyFormInfo[rowIndex];

			for (int columnIndex = 0; columnIndex < subCubeInfo.Count; columnIndex++) {

				int subType = subCubeInfo[columnIndex];
				GameObject subCubeObject = null;

				GameObject subCubeSource = null;

				switch((SUB_ENEMY_TYPE)subType)
				{
				case SUB_ENEMY_TYPE.SPACE:
					// continue skips both creation and the add to subCubes, so empty cells leave
					// gaps.
					continue;
				case SUB_ENEMY_TYPE.BOX:
					subCubeSource = EnemyFactory.instance.GetEnemySubCube();
					break;
				case SUB_ENEMY_TYPE.TWO_BOX:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.TWO_BOX1);
					break;
				case SUB_ENEMY_TYPE.THREE_BOX:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.THREE_BOX1);
					break;
				case SUB_ENEMY_TYPE.AIR_BOX:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_BOX);
					break;
				case SUB_ENEMY_TYPE.BOMB_BOX:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.BOMB_BOX);
					break;
				case SUB_ENEMY_TYPE.SNACK_PLANT:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK_PLANT);
					break;
				case SUB_ENEMY_TYPE.SNACK:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK);
					break;
				case SUB_ENEMY_TYPE.SNACK_DOWN:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK_DOWN);
					break;
				case SUB_ENEMY_TYPE.AIR_SNACK:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_SNACK);
					break;
				case SUB_ENEMY_TYPE.AIR_SNACK_STRUT:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_SNACK_STRUT);
					break;
				case SUB_ENEMY_TYPE.JUMP_POINT:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.JUMP_POINT);
					break;
				case SUB_ENEMY_TYPE.AIR_JUMP_POINT:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_JUMP_POINT);
					break;
				case SUB_ENEMY_TYPE.COIN:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GOLD);
					break;
				case SUB_ENEMY_TYPE.Spring:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.Spring);
					break;
				case SUB_ENEMY_TYPE.GUIDE_JUMP_POINT:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GUIDE_JUMP_POINT);
					break;

				case SUB_ENEMY_TYPE.GOLD_GIFT1:
					subCubeSource = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					GiftVo _goldGiftVo1 = subCubeSource.GetComponent<GiftVo>();
					_goldGiftVo1.type = GiftVo.GIFT_TYPE.GOLD;

					// The gold in this gift equals the factory's current levelIndex. The two cases
					// below use Random.Range with int bounds, whose upper bound is exclusive,
					// giving 3 to 5 and 5 to 7 coins.
					_goldGiftVo1.goldCount = EnemyFactory.instance.levelIndex;
					
					break;
				case SUB_ENEMY_TYPE.GOLD_GIFT2:
					subCubeSource= EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					GiftVo _goldGiftVo2 = subCubeSource.GetComponent<GiftVo>();
					_goldGiftVo2.type = GiftVo.GIFT_TYPE.GOLD;
					_goldGiftVo2.goldCount = Random.Range(3,6);
					break;
				case SUB_ENEMY_TYPE.GOLD_GIFT3:
					
					subCubeSource= EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					GiftVo _goldGiftVo3 = subCubeSource.GetComponent<GiftVo>();
					_goldGiftVo3.type = GiftVo.GIFT_TYPE.GOLD;
					_goldGiftVo3.goldCount = Random.Range(5,8);
					break;

				case SUB_ENEMY_TYPE.ROLE_GIFT:
					subCubeSource= EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GIFT);
					GiftVo _roleGiftVo = subCubeSource.GetComponent<GiftVo>();
					_roleGiftVo.type = GiftVo.GIFT_TYPE.ROLE;
					break;
				case SUB_ENEMY_TYPE.ROLE_PAT_GIFT:
					subCubeSource= EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GIFT);
					GiftVo _rolePatGiftVo = subCubeSource.GetComponent<GiftVo>();
					_rolePatGiftVo.type = GiftVo.GIFT_TYPE.ROLE_PAT;
					_rolePatGiftVo.rolePatCount = 1;
					break;
				}
				subCubeObject = CreateSubObjectByLocation(subCubeSource,columnIndex,rowIndex);
				subCubes.Add(subCubeObject);
			}
		}
		// Runs after every piece has been added, because the collider's position comes from the
		// last piece.
		AddScoreCollision();
	}

	GameObject CreateCoinByLocation(int rowIndex,int columnIndex)
	{
		GameObject source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GOLD);

		// The returned coin is not added to subCubes by this method.
		return CreateSubObjectByLocation(source,rowIndex,columnIndex);
	}
	
	void AddScoreCollision()
	{
		// FindChild only looks up a child named "enemyScoreCollision"; the enemy's prefab must
		// have it.
		enemyScoreCollision = transform.FindChild("enemyScoreCollision");

		
		Vector3 _position = Vector3.zero;
		if(subCubes.Count>0)
		{
			_position = subCubes[subCubes.Count-1].transform.localPosition;
		}
		// Worked example: if the last piece sits at (2.6, 3.9, 0), the collider goes to (3.9, 3,
		// 0). With no pieces it goes to (1.3, 3, 0).
		_position.x+=cubeWidth;
		_position.y = 3;
		enemyScoreCollision.localPosition = _position;
	}
	

	GameObject CreateSubObjectByLocation(GameObject subSourceObject,int rowIndex,int column)
	{
		
		// The pooled object itself is placed, with no copy made.
		GameObject subCubeObject = subSourceObject;
		subCubeObject.SetActive(true);
		
		float subCubeHeight = cubeHeight;
		if(subSourceObject.tag == "coin")
		{
			subCubeHeight += 0.5f;
		}

		float x = column * cubeWidth;
		float y = rowIndex * subCubeHeight;
		Vector3 targetLocalPosition = new Vector3(x,y,0);
		
		subCubeObject.transform.parent = this.gameObject.transform;
		subCubeObject.transform.localPosition = targetLocalPosition;
		subCubeObject.transform.localScale = Vector3.one;
		subCubeObject.transform.localEulerAngles = Vector3.zero;

		// Kinematic and asleep so pieces ride along with the parent's movement until HealthOver
		// hands them to physics.
		if(subCubeObject.GetComponent<Rigidbody>()!=null)
		{
			subCubeObject.GetComponent<Rigidbody>().isKinematic = true;
			subCubeObject.GetComponent<Rigidbody>().Sleep();
		}

		return subCubeObject;
	}

	void ResetTransform()
	{
		Transform _targetTransform = EnemyFactory.instance.GetEnemyTargetTransformBy(enemyVo.createPositionId);
		gameObject.transform.localRotation = _targetTransform.localRotation;
		// Rotation is copied as local rotation but position as world position.
		gameObject.transform.position = _targetTransform.position;
	}

	GameObject CreateSubCubeByLocation(int rowIndex,int columnIndex)
	{
		return CreateSubObjectByLocation(EnemyFactory.instance.GetEnemySubCube(),rowIndex,columnIndex);
	}

	/// <summary>
	/// Springs are restored before pooling so a reused spring starts undeformed. Clearing isBuild
	/// lets Build run again for the next use.
	/// </summary>
	public void Destroy()
	{
		foreach (GameObject _item in subCubes) {

			if(_item == null)
			{
				continue;
			}

			if(_item.tag == "spring")
			{

				Transform _springTrans = _item.GetComponent<SpringCollider>().animation.gameObject.transform;

				_springTrans.localScale = Vector3.one;
				_springTrans.localPosition = Vector3.zero;


			}
			EnemyFactory.instance.AddObjectToPool(_item);
		}
		subCubes.Clear();
		isBuild = false;
	}

	/// <summary>
	/// Coins stay kinematic; every other piece needs a Rigidbody here. Worked example: velocity
	/// (-5, 0, 0) with a random factor of 150 applies a force of (-750, 0, 0).
	/// </summary>
	public void HealthOver(bool isAddForce = true)
	{
		_isStart = false;
		isHealthOver = true;
		foreach (GameObject cube in subCubes)
		{
			if(cube == null || cube.tag == "coin")
			{
				continue;
			}
			cube.GetComponent<Rigidbody>().WakeUp();
			cube.GetComponent<Rigidbody>().useGravity = true;
			cube.GetComponent<Rigidbody>().isKinematic = false;
			if(isAddForce)
			{
				cube.GetComponent<Rigidbody>().AddForce(velocity * GetRandomForce());
			}
			
		}
	}

	int GetRandomForce()
	{
		// Integer Range excludes the upper bound, so the result is 100 to 199.
		return Random.Range(100,200);
	}

	public System.Action PlayerJumpedCallback
	{
		set{
			_jumpedCallback = value;
		}
	}
	public void PlayerJumped()
	{
		
		if(_jumpedCallback != null)
		{
			_jumpedCallback();
		}
	}

	public System.Action InSideCallback
	{
		set{
			_inSideCallback = value;
		}
	}
	/// <summary>
	/// InSideCallback must be assigned before this runs, because the delegate is invoked without a
	/// null check.
	/// </summary>
	public void InSide()
	{
		_inSideCallback();
	}

	internal void PlayerGainGold(GameObject targetCoin)
	{
		AudioManager.instance.Play("gainCoin1", 1);
		Main.instance.mainUIMediator.PlushGold(1);

		// When isBeforehandBuild is set, the coin is only hidden and stays in subCubes, so
		// ResetBuild can show it again. Otherwise it leaves the list and goes back to the pool.
		if(EnemyManager.isBeforehandBuild)
		{
			targetCoin.SetActive(false);
		}else{
			if(subCubes.IndexOf(targetCoin)!=-1)
			{
				subCubes.Remove(targetCoin);
			}
			EnemyFactory.instance.AddObjectToPool(targetCoin);

		}
	}
}
