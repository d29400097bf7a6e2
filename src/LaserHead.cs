/*
 * A delegate-based state machine added to a missile. Track waits until the missile's demoTarget
 * comes within engagementRange. Fire then raycasts and draws the beam for up to firingDuration
 * seconds, and Destruct hands off to the missile's GeneralDestruct.
 */
using System;
using UnityEngine;

	[System.Serializable]
	public class LaserHead : MonoBehaviour {

	protected Missile missile;
	public double firingDuration = 0.2;
	
	public double engagementRange = 10;
	
	protected double fireClock;
	
	protected Transform target;
	
	protected LineRenderer line;
	
	protected Action mode;
	
	public LayerMask layerMask;
	
	protected bool rayStarted = false;
	
	/// <summary>
	/// Every instance starts in Track.
	/// </summary>
	public LaserHead(){
		mode = Track;
	}
	
	public void Start(){
		missile = (Missile)GetComponent(typeof(Missile));
		line = (LineRenderer)GetComponent(typeof(LineRenderer));
		
	}
	
	public void Update () {
		
		// While the game is paused, no mode runs and no state changes.
		if (Time.timeScale == 0)
			return;
		
		mode();
	}
	public void Track(){
		target = missile.demoTarget;
		
		if (target) //found directive engaged target
			if (Vector3.Distance(target.position,transform.position) < engagementRange)
				FireMode();
		
	}
	public void FireMode(){
		fireClock = 0;
		mode = Fire;
	}
	public void Fire(){
		
		RaycastHit hit = new RaycastHit();
		
		//set up panic detection if lock is broken
		if (fireClock >= firingDuration)
			return;
		
		if (rayStarted )
			if (!target){
				mode = Destruct;
				return;
			}
		
		Ray ray = new Ray(Vector3.zero,Vector3.zero);
		
		ray.origin = transform.position + (transform.forward * 0.25f);
		
		if (!target){
			mode = Track;
			return;}
		
		Transform realTarget = target;
		
		ray.direction = realTarget.position - transform.position;
		
		bool clear = true;
		
		// The 20-degree forward cone is tested only before the beam first connects.
		if (!rayStarted){//dont apply tracking test after infraction
			float f = Vector3.Angle(ray.direction.normalized,transform.forward);
			clear = f < 20;
		}
		
		// After the beam has started, 90% of frames skip the raycast and count as a hit. On the
		// other frames a missed raycast falls through to Destruct below.
		bool brokenLock = rayStarted && UnityEngine.Random.value < 0.9f;
		
		if (clear)		
			if (brokenLock || Physics.Raycast(ray, out hit, (float)engagementRange, layerMask.value)){
			
				// Damage is applied only on the first frame of firing, while fireClock is still 0.
				if (fireClock == 0){
					rayStarted = true;
					if (hit.transform){
						
						// Climbs from the target through its parents until reaching the hit
						// transform; running out of parents means something else was hit, so the
						// head goes back to Track.
						while (realTarget != hit.transform){//ray could hit anything,
							realTarget  = realTarget.parent;
							
							if (realTarget == null){//this will happen if we hit anything other than the ship
							mode = Track;
							return;}
						}
						
					VidDamage vd = (VidDamage)hit.transform.GetComponent(typeof(VidDamage));
					if (vd)
						vd.ApplyDamage(0.05f);
					}
						line.enabled = true;
					}
				line.SetPosition(0,ray.origin);
				line.SetPosition(1,target.position);
				// Firing time builds up frame by frame; with the default 0.2 s the beam lasts a
				// few frames before Destruct.
				fireClock += Time.deltaTime;
				
				if (fireClock >= firingDuration){
					mode = Destruct;
				}
				
				return;
			}
		
		if (rayStarted){//break has been broken, ship has moved out of laser path.
			mode = Destruct;
		}
	}
	public void Destruct(){
		missile.GeneralDestruct();
	}

}
