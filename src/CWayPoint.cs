/*
 * Serializable waypoint data holding a position, turn rate, speed and angle, with the position
 * starting at the origin.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CWayPoint
{
	protected Vector3 position;
	protected float turnRate;
	protected float speed;
	protected float angle;
	
	public CWayPoint ()
	{
		position = Vector3.zero;
	}
}
