/*
 * The container's local position is stored once in _origin, and every centring is measured from
 * it. CenterOn shifts the container so the chosen child sits at the origin. InitOrigin's guard
 * lets either Awake or an early CenterIndex set record that origin first.
 */
using UnityEngine;

// Sits on the parent of the shop's roles: a drag slides them sideways, and on release the nearest
// active role is centred and ChildOnCenterChangedCallBack runs.
public class ChildCenterInScrollView : MonoBehaviour {

    public GameObject centerChild;
    public System.Action ChildOnCenterChangedCallBack;
    /// <summary>
    /// A drag of 100 pixels moves the container 1 unit.
    /// </summary>
    const float DRAG_SCALE = 0.01f;

    private Vector3 _origin;
    private bool _isInited = false;
    private int _centerIndex = -1;

    void Awake() {
        InitOrigin();
    }

    private void InitOrigin() {
        if (_isInited)
            return;
        _isInited = true;
        _origin = transform.localPosition;
    }

    public int CenterIndex {
        get { return _centerIndex; }
        set { CenterOn(value); }
    }

    void OnDrag(Vector2 delta) {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x + delta.x * DRAG_SCALE, pos.y, pos.z);
    }

    void OnPress(bool isPressed) {
        if (isPressed)
            return;
        int nearest = -1;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            // The container's offset plus the child's x is where the child now sits relative to
            // the origin; with the container at origin -2, a child at x 2 scores 0.
            float distance = Mathf.Abs(transform.localPosition.x - _origin.x + child.localPosition.x);
            if (distance < nearestDistance) {
                nearestDistance = distance;
                nearest = i;
            }
        }
        // With no active child, nothing is centred and the callback does not run.
        if (nearest < 0)
            return;
        CenterOn(nearest);
        if (ChildOnCenterChangedCallBack != null)
            ChildOnCenterChangedCallBack();
    }

    private void CenterOn(int index) {
        InitOrigin();
        // The index must be an existing child index.
        Transform child = transform.GetChild(index);
        _centerIndex = index;
        centerChild = child.gameObject;
        transform.localPosition = new Vector3(_origin.x - child.localPosition.x, _origin.y, _origin.z);
    }
}
