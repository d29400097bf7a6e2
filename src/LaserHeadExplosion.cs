/*
 * Destroys its own object once its particle system reports no live particles.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LaserHeadExplosion : MonoBehaviour
{
	
	public  void Start ()
	{
	}
	
	
	public  void Update ()
	{
		if (particleSystem.particleCount == 0)
			Destroy(gameObject);
	}
}
