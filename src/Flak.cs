/*
 * Destroys each child whose particle system has no live particles left, then destroys itself once
 * no children remain.
 */
using UnityEngine;

public class Flak : MonoBehaviour {
	
	
	public void Start () {
		
	}
	
	public void Update () {
		foreach (Transform ta in transform) {
			if (ta.particleSystem.particleCount == 0)
				Destroy(ta.gameObject);
		}
		
		if (transform.childCount == 0) Destroy(gameObject);
	}
}
