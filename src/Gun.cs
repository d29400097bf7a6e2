/*
 * Switches the attached ParticleSystem's particleEmitter to world space on start, so emitted
 * particles are not carried along by this object's transform.
 */
using UnityEngine;

[System.Serializable]
public class Gun		 : MonoBehaviour {
	public void Start(){
		var system	 = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		if(system){
			print("Found particle system");
			system.particleEmitter.useWorldSpace = true;
		}
	}
	
	public void Update(){
	}

}
