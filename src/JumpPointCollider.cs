/*
 * Plays a sound and tells the player's CubeController to jump with this point's force when the
 * Player-tagged object enters this trigger.
 */
using UnityEngine;

public class JumpPointCollider : MonoBehaviour
{
	static string JUMP_POINT_STATE_NORMAL = "JUMP_POINT_STATE_NORMAL";
	static string JUMP_POINT_STATE_JUMP = "JUMP_POINT_STATE_JUMP";
	public float jumpPointForce;
	public Animator animator;
	public string soundName;

	void Start()
	{

	}

	private void OnTriggerEnter(Collider collision)
	{
		// A jump point with no parent ignores every trigger contact.
		if (gameObject.transform.parent == null)
		{
			return;
		}

		if (collision.gameObject.tag.CompareTo("Player") == 0)
		{
			AudioManager.instance.Play(soundName, 1);
			var cube = collision.gameObject.GetComponent<CubeController>();
			cube.CollisionJumpPoint(gameObject, jumpPointForce);
		}
	}
}
