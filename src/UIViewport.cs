using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Restricts this camera's rendering to the part of the screen between the topLeft and
/// bottomRight objects, as seen by sourceCamera.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// The source camera should be the primary camera viewing your world.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top left corner of the area used by the viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the area that the camera will be rendering.
	/// Used to set the rect and the orthographic size of the UI camera.
	/// </summary>

	public Transform bottomRight;

	// Second camera used for rendering.
	Camera mCam;

	// Full size of the camera.
	public float fullSize = 1f;

	void Start ()
	{
		mCam = camera;
		if ( sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	// Update the camera's rect such that it aligns with the specified corner objects.
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Calculate the size of the camera
			Vector3 sp0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 sp1 = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so bottomRight gives the rect's y. Example: a 1000x500 screen
			// with corners at (100,400) and (600,100) gives x 0.1, y 0.2, width 0.5, height 0.6.
			Rect r = new Rect(sp0.x / Screen.width, sp1.y / Screen.height,
				(sp1.x - sp0.x) / Screen.width, (sp0.y - sp1.y) / Screen.height);
			// The orthographic size shrinks with the rect's share of screen height, so 0.6 gives
			// 0.6 * fullSize.
			float os = fullSize * r.height;

			// Update the camera's rect and size values if they don't match.
			if (r != mCam.rect) mCam.rect = r;
			// Assigns only on change, since this runs every frame.
			if (mCam.orthographicSize != os) mCam.orthographicSize = os;
		}
	}
}
