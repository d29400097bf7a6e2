/*
 * Groups the missile transforms launched together with the Target they are aimed at.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang;

[Serializable()]
public class Salvo : UnityEngine.Object {
	public Target target;
	protected List missiles;
	
	public Salvo() {
		missiles = new List();
	}
	
	public void AddMissile(Transform missile) {
		missiles.Add(missile);
	}
}
