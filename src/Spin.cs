using UnityEngine;

// Turns its object round the vertical axis while enabled.
public class Spin : MonoBehaviour {

    const float SPEED = 90f;

    void Update() {
        // Through the Euler angles, so a role whose rotation was set to the zero quaternion turns too.
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y + SPEED * Time.deltaTime, angles.z);
    }
}
