using UnityEngine;
public class SpringCollider : MonoBehaviour
{
	public AnimationEvent animation;
	void Start () 
	{
	}
    void OnTriggerEnter(Collider collision)
    {
        if (gameObject == null)
        {
            return;
        }
        // Only objects tagged "Player" trigger the spring. They must carry a CubeController, or controller
        // is null.
        if (collision.gameObject.tag.CompareTo("Player") == 0)
        {
            animation.Play();
            animation.animator.Play("spring");
            CubeController controller = collision.gameObject.GetComponent<CubeController>();
            controller.CollisionSpring(gameObject);
        }
    }

}
