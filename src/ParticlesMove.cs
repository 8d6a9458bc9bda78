/*
 * Moves the GameObject every frame at a fixed per-second velocity, along its own axes when _local
 * is set and along world axes otherwise.
 */
using UnityEngine;



public class ParticlesMove : MonoBehaviour {

    [SerializeField]
    private float _translationX;
    [SerializeField]
    private float _translationY;
    [SerializeField]
    private float _translationZ;

    [SerializeField]
    private bool _local = true;

   
	void Update () {

		if (_local) {
			// Multiplying by deltaTime keeps the speed in units per second at any frame rate.
			transform.Translate (new Vector3 (_translationX, _translationY, _translationZ) * Time.deltaTime);
		} else {
			transform.Translate (new Vector3 (_translationX, _translationY, _translationZ) * Time.deltaTime, Space.World);	
		}
    }
}
