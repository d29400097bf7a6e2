/*
 * Base input state: each handler takes a floor point and returns the mode to use next, which by
 * default is itself.
 */
using UnityEngine;

[System.Serializable]
public class BaseControlMode
{
	public virtual BaseControlMode Click (Vector3 p) {return this;}
	public virtual BaseControlMode UnClick (Vector3 p) {return this;}
	public virtual BaseControlMode Drag (Vector3 p) {return this;}
	public virtual BaseControlMode RightClick (Vector3 p) {return this;}
}
