/*
 * Spins its object at _SpinSpeed degrees per second around Vector3.back, building up the angle
 * every frame.
 */
using UnityEngine;

public class SpinScript : MonoBehaviour
{
    public float _SpinSpeed = 100f;
    private float _Angle = 0f;

    void Update()
    {
        _Angle += (_SpinSpeed * Time.deltaTime);
        transform.rotation = Quaternion.AngleAxis(_Angle, Vector3.back);
    }
}
