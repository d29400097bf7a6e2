/*
 * Fire starts particle emission after a random delay of up to 0.25 seconds. CeaseFire cancels that
 * pending call, then stops emission and any audio.
 */
using UnityEngine;

[System.Serializable]
public class GunEmitter		 : MonoBehaviour {
	public void Start(){
	}
	
	public void Update(){
	}
	
	public void Fire(){
		// Invoke finds _Fire by its name, so renaming that method breaks this call.
		Invoke("_Fire", (float)(Random.value*.25));
	}
	
	public void CeaseFire(){
		CancelInvoke();
		particleSystem.enableEmission	 = false;
		if(audio)
			audio.Stop();
	}
	
	public void _Fire(){
		particleSystem.enableEmission	 = true;
	}

}
