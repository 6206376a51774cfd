using UnityEngine;

/// <summary>
/// This script is responsible for making objects that are meant to fit on the screen stay within the screen's bounds
/// regardless of the aspect ratio. Attach to your Camera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

    private Camera mCam;

	// Use this for initialization
	void Start() { mCam = GetComponent<Camera>();
        
        if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topleft = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomright = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Screen coordinates have y = 0 at the bottom, so the rect starts at the bottom-right
			// y. For example, top-left (100,500) and bottom-right (300,200) on a 1000x800 screen
			// give the rect (0.1, 0.25, 0.2, 0.375).
			Rect rect = new Rect(topleft.x/Screen.width,bottomright.y/Screen.height,
				(bottomright.x - topleft.x)/Screen.width, (topleft.y - bottomright.y)/Screen.height);
			
			// fullSize is the orthographic size at full screen height, so it is scaled by the
			// rect's height fraction.
			float size = fullSize * rect.height;
			
			// Both values are assigned only when they change.
			if (rect != mCam.rect) { mCam.rect = rect; }
            if (mCam.orthographicSize != size) { mCam.orthographicSize = size; }
		}
	}
}
