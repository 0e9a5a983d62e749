using UnityEngine;

public class Rotator : MonoBehaviour
{
		float _Angle;

		void Update()
		{
				_Angle += Time.deltaTime * 12;
				// The quaternion is built from Euler angles; _Angle grows by
				// 12 per second.
				transform.localRotation = Quaternion.Euler(90, _Angle, 0);

		}

}
