/*
 * Forwards an emit request to this object's particle system and to the particle system of each
 * direct child.
 */
using UnityEngine;

public class ParticleHierachy : MonoBehaviour
{
	public void Start ()
	{
	
	}
	
	public void Update ()
	{
	
	}
	
	public void Emit(int count) {
		particleSystem.Emit(count);
		foreach (Transform ta in transform) {
			ta.particleSystem.Emit(count);	
		}
		
	}
}
