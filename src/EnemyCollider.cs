/*
 * Handles an enemy reaching this collider: only enemies the player has jumped are destroyed
 * through EnemyFactory, and then the optional out-side callback runs.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour {
	System.Action _outSideCallback;
	// Use this for initialization
	void Start () {
	
	}
	public System.Action EnemyOutSideCallback
	{
		set{
			_outSideCallback = value;
		}
	}
	public void CollisionEnemy(Enemy enemyContoller)
	{
		if(enemyContoller.IsJumpedOfPlayer)
		{
			EnemyFactory.DestroyEnemy(enemyContoller);
			enemyContoller = null;
			if(_outSideCallback != null)
			{
				_outSideCallback();
			}
		}
	}
}
