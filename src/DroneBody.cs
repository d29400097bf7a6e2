/*
 * Keeps the object near a sphere of the given radius about its parent's origin with 0.01-unit
 * radial nudges each frame, and spins it 100 degrees per second about its own Y axis.
 */
using System;

using UnityEngine;

[System.Serializable]
public class DroneBody : MonoBehaviour {

	public double radius;
	public DroneBody() {
	    radius = 2d;
	}

    public void Start() {
    }
    
    public void Update() {
     		
		if (transform.localPosition.magnitude > radius) {
			Vector3 nudge = transform.localPosition.normalized * 0.01f;
		 	transform.localPosition -= nudge;
		}
		
		// This check runs after the inward nudge, so a drone that lands less than 0.01 inside the
		// radius is pushed back out in the same frame.
		if (transform.localPosition.magnitude < radius) {
			Vector3 nudge = transform.localPosition.normalized * 0.01f;
		 	transform.localPosition += nudge;
		}

		transform.Rotate(0, Time.deltaTime * 100, 0);
    }
}
