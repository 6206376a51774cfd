/*
 * A trigger point that makes the player jump when the player enters it; it is ignored while this
 * object has no parent.
 */
using System;
using UnityEngine;


public class GuideJumpPointCollider : MonoBehaviour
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
            controller.PlayerJump();
        }
    }
}
