/*
 * A self-destructing missile. Awake adds a ConfigurableJoint whose slerp drive turns the body
 * toward a target rotation. Start uses Invoke to schedule thruster activation, arming, target
 * acquisition and lifespan expiry, and starts the acceleration and audio-pitch coroutines. After
 * acquisition, Seek keeps re-aiming the joint at the world origin plus a random offset and pulls
 * the velocity toward forward times speed. Collisions, particle hits, laser contact and lifespan
 * expiry all reach Kill, which detaches trail children and then destroys the missile.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
	public class FlakMissile : MonoBehaviour {

	public double startSpeed = 2;
	protected double speed;
	public double maxSpeed = 4;
	protected double age;
		public double lifeSpan = 200;
		public double inaccuracy = 20f;
		public double armTime = 1;
		public double targetAcquisitionTime = 2;
		public double velocityAcquisition = 0.5;
		public double steerForce = 0.01;
		
		public Transform thruster;
		
		protected double startPitchTime;
		
		public Transform explosionPrefab;
		
		protected Vector3 positionTarget;
	
		public Transform destructEffect;
		
		/// <summary>
		/// Invoked 0.5 seconds after Start, so the thruster child appears only once the missile has
		/// left the tube.
		/// </summary>
		public void ClearTube(){
			thruster.active = true;
		}
		
		public void FireSafetyOff(){
			// Runs armTime seconds after Start and re-enables the collider that Start disabled, so
			// the missile cannot collide before it is armed.
			Collider me = (Collider)GetComponent(typeof(Collider));
			me.enabled = true;
			Light see = (Light)GetComponentInChildren(typeof(Light));
			if (see)
				see.enabled = false;
		}
		
		public void Awake(){
		// The current rotation is kept with its Z roll zeroed, the body is set to identity while
		// the joint is added, and the kept rotation is restored at the end.
		Vector3 v = transform.rotation.eulerAngles;
		
		v.z = 0f;//; Compensate for spurious Z roll
		
		Quaternion q = Quaternion.Euler(v);
		
		transform.rotation = Quaternion.identity;
		
		ConfigurableJoint cj = (ConfigurableJoint)gameObject.AddComponent(typeof(ConfigurableJoint));
		cj.configuredInWorldSpace = true;
		cj.rotationDriveMode = RotationDriveMode.Slerp;
		
		JointDriveMode jdm = JointDriveMode.Position;
		
		// JointDrive is a struct, so each setting is read from slerpDrive, changed and written
		// back; changing a field on the returned copy alone would not reach the joint.
		JointDrive jd = cj.slerpDrive;
		jd.mode =jdm;
		cj.slerpDrive = jd;
		
		double pd = 1;
		jd = cj.slerpDrive;
		jd.positionDamper = (float)pd;
		cj.slerpDrive = jd;
		
		
		double ps = 1;
		jd = cj.slerpDrive;
		jd.positionSpring = (float)ps;
		cj.slerpDrive = jd;
		
		// steerForce, 0.01 by default, caps the drive force and so limits how fast the missile can
		// turn.
		double mf = steerForce;
		jd = cj.slerpDrive;
		jd.maximumForce = (float)mf;
		cj.slerpDrive = jd;

		cj.targetRotation = Quaternion.Inverse(q);


		transform.rotation = q;

		}

		public void Start()
		{
			
				
			// The collider stays off until FireSafetyOff runs.
			Collider me = (Collider)GetComponent(typeof(Collider));
			me.enabled = false;
			
			speed = startSpeed;
			// With the defaults the thruster shows at 0.5 s, arming happens at 1 s, acquisition at
			// 2 s and forced destruction at 200 s.
			Invoke("FireSafetyOff",(float)armTime);
			Invoke("AcquireTarget",(float)targetAcquisitionTime);
			Invoke("GeneralDestruct",(float)lifeSpan);
			Invoke("ClearTube",0.5f);
			StartCoroutine(Accelerate());
			
			// Gives each missile a random phase in [0, 1000), so that engine pitches wobble out of
			// step.
			startPitchTime = Random.value * 1000;
			
			if (audio)
				StartCoroutine(PitchUp());
			
			// Adds startSpeed along forward to whatever velocity the body already had.
			rigidbody.velocity = rigidbody.velocity + transform.forward*(float)startSpeed;
		}
		
		public IEnumerator PitchUp(){
			for(;;){
				// Pitch stays between 0.5 and 1.5, and the sine argument advances 0.01 per real
				// second.
				audio.pitch = 1f + Mathf.Sin((float)(startPitchTime + Time.realtimeSinceStartup *0.01f))*0.5f;
				yield return null;
			}
		}
		
		public void Update () {
	}
	
	public void LateUpdate()
		{
		}
		
		
		public IEnumerator Accelerate(){
			// Adds 0.04 per frame, so the default 2 reaches 4 in about 50 frames; the last step
			// can overshoot maxSpeed by up to 0.04.
			while (speed < maxSpeed){
				speed+=0.04;
				yield return null;
			}
		}
		
		public void OnCollisionEnter(Collision collision){
			GeneralDestruct();
		}
		
		public void OnLaserContact(){
			
			Transform np = null;
			
			if (explosionPrefab)
				np = (Transform)Object.Instantiate(explosionPrefab,transform.position,Quaternion.identity);
			
			Kill(np);
		}
		
		public void AcquireTarget(){
			// The offset is taken in the missile's own frame when acquisition runs: up to ±5 along
			// right and ±1.5 along up. It then stays fixed in world space.
			positionTarget = (((float)(Random.value - 0.5)* transform.right)+((float)(Random.value - 0.5) * transform.up * 0.3f)) * 10f;
			
			StartCoroutine(Seek());
		}
		
		public IEnumerator Seek(){
			for(;;){
				// About 1% of frames re-aim. The rotation is inverted to match the inverse
				// convention that Awake used for the joint's target.
				if (Random.value < 0.01f){
				Vector3 delta = (Vector3.zero) - transform.position;
				Quaternion nfq = Quaternion.LookRotation(delta + positionTarget);
				nfq = Quaternion.Inverse(nfq);
				
				print(nfq);
				((ConfigurableJoint)GetComponent(typeof(ConfigurableJoint))).targetRotation = nfq;
			}

			// Each frame the velocity moves at most velocityAcquisition (0.5) toward forward times
			// speed, so the motion lags behind the turning.
			rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity,transform.forward*(float)speed,(float)velocityAcquisition);
				yield return null;
			}
		}
		
		public void OnParticleCollision(){
			GeneralDestruct();
		}

		public void GeneralDestruct(){

			Transform dne = null;
			
			if (destructEffect)
				dne = (Transform)Object.Instantiate(destructEffect,transform.position,transform.rotation);
			
			Kill(dne);
		}

		public void Kill(Transform np){
		
			// Iterates over a copy because setting child.parent to null removes children from the
			// transform being looped over.
			foreach (Transform child in new Boo.Lang.List(transform)){
				TrailRenderer tr = (TrailRenderer)child.GetComponent(typeof(TrailRenderer));
				if (tr){
					ParticleSystem ps = (ParticleSystem)child.GetComponent(typeof(ParticleSystem));
					if (ps)
						ps.Stop();
					
					LensFlare lf = (LensFlare)child.gameObject.GetComponent(typeof(LensFlare));
					if (lf)
						lf.active = false;
					
					// Only children with a TrailRenderer are detached; each gets a Nuke whose
					// lifespan is the trail's time.
					Nuke n = (Nuke)child.gameObject.AddComponent(typeof(Nuke));
					n.lifespan = tr.time;
					
					child.parent = null;
				}
			}
			
			Destroy(gameObject);
		}

	}
