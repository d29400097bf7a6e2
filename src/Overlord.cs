/*
 * During Awake, looks up the scene object named "Ships" and stores it in TheIndex.ships for other
 * scripts.
 */
using Boo.Lang;
using System;

[Serializable()]
public class Overlord : UnityEngine.MonoBehaviour {
	
	public void Start() {
		
	}
	
	public void Awake() {
		TheIndex.ships = UnityEngine.GameObject.Find("Ships");
	}
	
	public void Update() {
		
	}
}
