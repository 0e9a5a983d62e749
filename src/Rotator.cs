using UnityEngine;

public class Rotator : MonoBehaviour
{
		float _Angle;

		void Update()
		{
				_Angle += Time.deltaTime * 12;
				// The quaternion is built from raw components, not Euler angles; _Angle grows by
				// 12 per second.
				transform.localRotation = new Quaternion(90, _Angle, 0, 1);

		}

}
