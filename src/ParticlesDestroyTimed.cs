/*
 * Destroys its GameObject a set number of seconds after Start.
 */
using UnityEngine;

public class ParticlesDestroyTimed : MonoBehaviour {


    [SerializeField]
    private float _time = 0.5f;

    // Use this for initialization
	void Start () {

        Destroy(gameObject, _time);
	}
}
