/*
 * Fitout gives every object tagged "Hatch" in the scene a MissileTube and a MissileHatch
 * component. Start and Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class FitoutHull : MonoBehaviour {
	public FitoutHull() {}
	
	public void Start() {
	}
	
	public void Update() {
	}
		
	public void Fitout() {
		GameObject[] hatches = GameObject.FindGameObjectsWithTag("Hatch");
		foreach(GameObject hatch in hatches) {
			hatch.AddComponent(typeof(MissileTube));
			hatch.AddComponent(typeof(MissileHatch));
		}
	}
}
