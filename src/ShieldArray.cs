/*
 * Pressing S toggles the child shields in pairs, delaying each pair by 1.6 seconds: children 0 and
 * 1 at once, 2 and 3 after 1.6, and 4 and 5 after 3.2.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable()]
public class ShieldArray: MonoBehaviour {
	
	protected List shields;

	public ShieldArray() {
		shields = new List();
	}

	public void Start () {
		foreach(Transform s in transform) {
			shields.Add(s);
		}
	}

	public void Update () {
		if(Input.GetKeyDown("s")) {
			int i = 0;
			foreach(Transform shield in transform) {
				shield.SendMessage("SetActive", (i - i%2)* 0.8);
				i++;
			}
		}
	}
}
