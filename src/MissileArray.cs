using UnityEngine;
using System;

[System.Serializable]
public class MissileArray : MonoBehaviour {

	public void Start ()
    {
	
	}
	
	public void Update ()
    {
	
	}

    /// <summary>
    /// Every child that has a LaunchMissile method receives the target.
    /// </summary>
    public void LaunchSalvo(Transform target)
    {
        gameObject.BroadcastMessage("LaunchMissile", target);
    }
}
