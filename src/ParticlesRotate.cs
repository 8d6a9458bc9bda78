/*
 * Spins the GameObject every frame at fixed per-axis rates, around its own axes when _local is set
 * and around world axes otherwise.
 */
using UnityEngine;

public class ParticlesRotate : MonoBehaviour {

    [SerializeField]
    private float _rotationSpeedX;
    [SerializeField]
    private float _rotationSpeedY;
    [SerializeField]
    private float _rotationSpeedZ;

    [SerializeField]
    private bool _local = true;
   
	void Update () {
		if (_local) {
			// Rotate takes Euler degrees, so after deltaTime scaling each rate is in degrees per
			// second; 90 on Y gives a quarter turn each second.
			transform.Rotate (new Vector3 (_rotationSpeedX, _rotationSpeedY, _rotationSpeedZ) * Time.deltaTime);
		} else {
			transform.Rotate (new Vector3 (_rotationSpeedX, _rotationSpeedY, _rotationSpeedZ) * Time.deltaTime, Space.World);
		}
    }
}
