/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class TrailEffectHandler : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
		
	}
}
