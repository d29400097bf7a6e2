/*
 * Holds a public count value; its Start and Update do nothing.
 */
using Boo.Lang;
using System;

[Serializable()]
public class Paints : UnityEngine.MonoBehaviour {
	
	public int count;
	
	public void Start() {
		
	}
	
	public void Update() {
		
	}
}
