/*
 * Each late frame, fits this camera's viewport to two marker transforms seen by the source camera,
 * scaling orthographic size with the viewport height.
 */
using UnityEngine;

/// <summary>
/// Sets the camera's viewport to the specified world coordinates.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft, bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalized from the bottom-left: markers at (100,500) and (300,200) on an 800x600
			// screen give x 0.125, y 0.333, width 0.25 and height 0.5.
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// Calculated orthographic size
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
