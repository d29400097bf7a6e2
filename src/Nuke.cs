/*
 * Destroys its object after lifespan seconds and fades any attached light by 10% each frame.
 */
using Boo.Lang;
using System;

[Serializable()]
public class Nuke : UnityEngine.MonoBehaviour {
	
	public double lifespan = 4;
	
	public void Start() {
		Invoke("Die", (float)lifespan);
	}
	
	public void Update() {
		if (this.light) {
			this.light.intensity = (float)(this.light.intensity * 0.9);
		}
	}
	
	public void Die() {
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
