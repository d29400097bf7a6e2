/*
 * Animates one shield segment. Toggling it punches its scale and flickers it for a second, after
 * which the renderer and collider follow the new state. Each hit sets a burn point in the material
 * and runs a fade, which a later hit continues rather than restarts. A hit also forwards
 * damageTransfer to a registered VidDamage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable()]
public class Shield : MonoBehaviour {
	public double wobbleSpeed;
	protected Vector3 initScale;
	protected double punch;
	protected double punchTime;
	protected Color color;
	protected float fade;
	public Color dullColor, brightColor;
	protected double fadeTime, fadeTimeMax;
	protected bool shieldActive;
	protected bool flickering;
	protected VidDamage vidDamage;
	public float damageTransfer;
	
	public Shield() {
		wobbleSpeed = 12;
		initScale = new Vector3(1, 1, 1);
		fade = 1;
		fadeTimeMax = 3.0;
		shieldActive = true;
		damageTransfer = 0.1f;
	}
	public void Start () {
		initScale = transform.localScale;
	}

 	public void Update () {
		if(flickering) {
			flicker();
		}
		Vector3 v = initScale * (float)(1+punch);
		if(transform.localScale != v) {
			transform.localScale = v;
		}
		// punch decays by 1% per frame, so the 10% scale bump from _SetActive shrinks back toward
		// initScale.
		punch = punch * 0.99;
	}
	
	public IEnumerator Fade() {
		float range;
		while(true) {
			// The fade amount a goes from 0 to 1, and range follows (sin(2πa − π/2)+1)/2, rising
			// from 0 to 1 and falling back; a = 0.5 gives 1.
			range = (float)((Mathf.Sin((float)(FadeAmount()   * 2.0 * Mathf.PI - Mathf.PI/2)) + 1)/2);
			renderer.material.SetFloat("_Range", (float)(range*1.1));
			if(fadeTime >= fadeTimeMax) {
				// Resetting to 0 lets the next hit start a new coroutine instead of adjusting this
				// one.
				fadeTime = 0;
				yield break;
			}
			else {
				fadeTime += Time.deltaTime;
			}
			yield return null;	
		}
	}
	public double FadeAmount() {
		return Mathf.Sqrt((float)(fadeTime/fadeTimeMax));
	}
	public double StartFadeAt(float f) {
		// Inverts the easing in Fade: for the fade amount f it returns the fadeTime on the rising
		// half that gives the same burn, so a new hit continues the fade rather than restarting it.
		double t = Mathf.Min(f, 1 - f);
		// For f = 0.8, min gives 0.2, squared gives 0.04, and times 3 gives 0.12 s, whose
		// FadeAmount is again 0.2.
		t = t * t;
		t = t * fadeTimeMax;
		return t;
	}
	public void SetActive(object delay) {
		// The delay arrives through SendMessage as an object, so it is converted to float for
		// Invoke.
		Invoke("_SetActive", Convert.ToSingle(delay));
	}
	public void _SetActive() {
		flickering = true;
		shieldActive = !shieldActive;
		punch = 0.1;
		punchTime = Time.fixedTime;
		Invoke("CommitActive", 1);
	}
	public void CommitActive() {
		flickering = false;
		renderer.enabled = shieldActive;
		collider.enabled = shieldActive;
	}
	public void flicker() {
		renderer.enabled = (UnityEngine.Random.value > 0.5);
	}
	public void OnCollisionEnter(Collision collision) {
		// Only the first contact point is used.
		foreach(ContactPoint contact in collision.contacts) {
			Vector3 impactPoint = contact.point;
			renderer.material.SetFloat("_BurnPointX", impactPoint.x);
			renderer.material.SetFloat("_BurnPointY", impactPoint.y);
			renderer.material.SetFloat("_BurnPointZ", impactPoint.z);
			break;
		}
		if(fadeTime == 0) {
			StartCoroutine(Fade());
		}
		else {
			fadeTime = StartFadeAt((float)FadeAmount());
		}
		
		if(vidDamage)
			vidDamage.ApplyDamage(damageTransfer);
	}
	public void RegisterVidDamage(VidDamage _vidDamage) {
		vidDamage = _vidDamage;
	}
	
	
	public void RegisterShield(Transform owner) {
		if(!rigidbody) {
			gameObject.AddComponent(typeof(Rigidbody));
		}
		rigidbody.isKinematic = false;
		rigidbody.mass = 1.0f;
		rigidbody.drag = 0.0f;
		rigidbody.angularDrag = 0.0f;
		
		// The shield gets a non-kinematic rigidbody joined to the owner's rigidbody, so it follows
		// the owner physically.
		FixedJoint joint = (FixedJoint)gameObject.AddComponent(typeof(FixedJoint));
		joint.connectedBody = owner.rigidbody;
	}
}
