/*
 * A mouse-driven orbit camera. Each LateUpdate it adds mouse axis input to yaw and pitch, clamps
 * pitch to the limits, and places the camera distance units behind the target along that rotation.
 * Start seeds both angles from the camera's current rotation.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class OrbitCam : MonoBehaviour 
{
    public Transform target;
    private float x = 0.0f;
    private float y = 0.0f;
    public float distance = 10.0f;
    public float xSpeed = 250.0f;
    public int yMaxLimit = 80;
    public int yMinLimit = -20;
    public float ySpeed = 120.0f;
    public static float ClampAngle (float angle ,  float min ,  float max) 
    {
        // Wraps by at most one turn. For example, -400 becomes -40, which Mathf.Clamp then raises
        // to the -20 minimum.
        if (angle < -360) 
        {
            angle += 360;
        }
        if (angle > 360) 
        {
            angle -= 360;
        }
        return Mathf.Clamp (angle, min, max);
    }
    /// <summary>
    /// Runs in LateUpdate, after the target has moved in Update, so the camera follows the target's
    /// final position each frame.
    /// </summary>
    public void LateUpdate () 
    {
        if (target != (null)) 
        {
            // The 0.02 factor scales the per-frame axis delta down to degrees at the configured
            // speed.
            x += Input.GetAxis ("Mouse X") * xSpeed * 0.02f;
            y -= Input.GetAxis ("Mouse Y") * ySpeed * 0.02f;
            y = ClampAngle (y, yMinLimit, yMaxLimit);
            Quaternion rotation = Quaternion.Euler (y, x, 0);
            // For example, with identity rotation and distance 10, the camera sits at the target's
            // position minus 10 on z.
            Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance) + target.position;
            transform.rotation = rotation;
            transform.position = position;
        }
    }
    public void Start () 
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        // Make the rigid body not change rotation 
        if (GetComponent<Rigidbody>()) 
        {
            // Stops physics from rotating the camera against the orbit rotation.
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }
}
