/*
 * Enlarges a box collider once at start by a factor chosen from the device generation that Utils
 * reports. Start passes the collider's size through getScale, writes the result back and then
 * disables the component. Colliders that are not a BoxCollider are left alone.
 */
using UnityEngine;

public class ColliderScaler : MonoBehaviour {

	/// <summary>
	/// Per-family multipliers that can be set in the inspector; only x and y are used, and every
	/// scaled result gets a z of zero.
	/// </summary>
	public Vector3 _ScaleIPhone3 = Vector3.one * 1.6f;
	public Vector3 _ScaleIPhone4 = Vector3.one * 1.5f;
	public Vector3 _ScaleIPhone5 = Vector3.one * 1.4f;
	public Vector3 _ScaleIPad = Vector3.one * 1.0f;
	public Vector3 _ScaleIPadMini = Vector3.one * 1.0f;

	// Use this for initialization
	void Start () {

		// Increase BounceBall collider to make it easer to hit
		if(collider is BoxCollider) {
			BoxCollider boxCollider = (collider as BoxCollider);
			boxCollider.size = getScale(boxCollider.size);
		}

		enabled = false;
	}

	/// <summary>
	/// Checks the generation groups in order and returns at the first match, scaling x and y of
	/// oldSize by that group's vector.
	/// </summary>
	Vector3 getScale(Vector3 oldSize) {
		iPhoneGeneration iOSGeneration = Utils.getIphoneGeneration();

		if(iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouch1Gen || 
		   iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouch2Gen || 
		   iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouch3Gen || 
		   iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouchUnknown ||
		   iOSGeneration == UnityEngine.iPhoneGeneration.iPhone3G ||
		   iOSGeneration == UnityEngine.iPhoneGeneration.iPhone3GS) {

			// Example: a size of (2, 1, 1) with the default 1.6 factor becomes (3.2, 1.6, 0).
			return new Vector3(oldSize.x * _ScaleIPhone3.x, oldSize.y * _ScaleIPhone3.y, 0);
		}
		else if(iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouch4Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPhone4 || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPhone4S) {

			return new Vector3(oldSize.x * _ScaleIPhone4.x, oldSize.y * _ScaleIPhone4.y, 0);
		}
		else if(iOSGeneration == UnityEngine.iPhoneGeneration.iPodTouch5Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPhone5 || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPhone5S ||
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPhone5C) {

			return new Vector3(oldSize.x * _ScaleIPhone5.x, oldSize.y * _ScaleIPhone5.y, 0);

		}
		else if(iOSGeneration == UnityEngine.iPhoneGeneration.iPad1Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPad2Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPad3Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPad4Gen ||
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPadAir1) {

			return new Vector3(oldSize.x * _ScaleIPad.x, oldSize.y * _ScaleIPad.y, 0);

		}
		else if(iOSGeneration == UnityEngine.iPhoneGeneration.iPadMini1Gen || 
		        iOSGeneration == UnityEngine.iPhoneGeneration.iPadMini2Gen) {

			return new Vector3(oldSize.x * _ScaleIPadMini.x, oldSize.y * _ScaleIPadMini.y, 0);
		}
		
		// Generations in no group keep the original size, z included; this covers the Unknown
		// value that Utils.getIphoneGeneration returns, so the collider stays unchanged.
		return oldSize;
	}
}
