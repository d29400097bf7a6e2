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
    /// Every child that has a LaunchMissile method receives one salvo aimed at the target.
    /// </summary>
    public void LaunchSalvo(Target target)
    {
        Salvo salvo = SalvoManager.Instance().CreateSalvo();
        salvo.target = target;
        gameObject.BroadcastMessage("LaunchMissile", salvo);
    }
}
