using UnityEngine;

/// <summary>
/// Attaching this script to cameras will automatically sync their viewport rect to the specified values.
/// Use it in combination with multiple panels, attaching a UICamera + UIAnchor to each of them.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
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

			// Viewport rect is normalised with its origin at the bottom left, so y comes from the
			// bottom-right corner. Example: on a 1000x500 screen, tl (100,400) and br (300,100)
			// give x 0.1, y 0.2, w 0.2, h 0.6.
			Rect rect = new Rect(tl.x / Screen.width, (br.y) / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Ortho size scales with the share of screen height the rect covers.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			
			if (mCam.orthographicSize != size)
				mCam.orthographicSize = size;
		}
	}
}
