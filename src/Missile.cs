/*
 * Drives a physics-steered missile: Awake adds a ConfigurableJoint whose slerp drive turns the
 * body, and TurnAlong changes only that joint's target rotation. Start arms the missile in timed
 * steps through name-based Invoke calls. AcquireTarget then hands control to two coroutines:
 * DemoUpdate looks for a target ahead and Seek steers toward it, and each restarts the other when
 * a target is found or lost. Collisions, laser contact, particle hits and the lifespan timer all
 * end in Kill, which detaches trail children before destroying the missile.
 */
using UnityEngine;
using Boo.Lang;

using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Missile : MonoBehaviour
{
    public double startSpeed = 2;
    protected double speed;
    public double maxSpeed = 4;
    protected double age;
    public double lifeSpan = 200;
    public Transform demoTarget;
    /// <summary>
    /// Category names read by DemoTargetSeek and IsValidTargetCategory; MissileTube.IgniteMissile
    /// appends its own categories here when it spawns the missile.
    /// </summary>
    public List         targetCategories = new List(); // (put things here)
    public double inaccuracy = 20;
    public double armTime = 1;
    public double targetAcquisitionTime = 2;
    public double velocityAcquisition = 0.5;
    public double steerForce = 0.01;
    public string stamp;
    public Transform thruster;
    protected double startPitchTime;
    public Transform explosionPrefab;
    protected Vector3 positionTarget;
    public Transform destructEffect;
    public Transform detargetEffect;
    protected DetargetEffectScript detargetEffectScript;



//-------------------------------------------------------------------------

    public  void ClearTube()
    {
        thruster.active = true;
    }

    public void FireSafetyOff()
    {
        // The collider stays off from Start until this runs after armTime, so the missile cannot
        // collide during those first seconds.
        Collider c = (Collider)GetComponent(typeof(Collider));
        c.enabled = true;

        Light l = (Light)GetComponentInChildren(typeof(Light));
        if (l)
        {
            l.enabled = false;
        }
    }


    public void Awake()
    {
        Vector3 saveRotation = transform.rotation.eulerAngles;
        saveRotation.z = 0;
        Quaternion savedOrientation = Quaternion.Euler(saveRotation);
        
            // The joint is added while the rotation is identity and the real orientation is
            // restored afterwards; its target is then given as an inverse rotation, the same form
            // TurnAlong uses later.
            transform.rotation = Quaternion.identity;
        ConfigurableJoint cj = (ConfigurableJoint)gameObject.AddComponent(typeof(ConfigurableJoint));
        cj.configuredInWorldSpace = true;

        cj.rotationDriveMode = RotationDriveMode.Slerp;
        JointDriveMode jdm = JointDriveMode.Position;

        // JointDrive is a struct, so each setting is copied out, edited and written back to the
        // joint to take effect.
        JointDrive jd = cj.slerpDrive;
        jd.mode = jdm;
        cj.slerpDrive = jd;
            jd = cj.slerpDrive;
        const int KD = 1;
        jd.positionDamper = KD;
        cj.slerpDrive = jd;

        jd = cj.slerpDrive;
        const int K = 1;
        jd.positionSpring = K;
        cj.slerpDrive = jd;

        jd = cj.slerpDrive;
        double force = steerForce;
        jd.maximumForce = (float)force;
        cj.slerpDrive = jd;

        cj.targetRotation = Quaternion.Inverse(savedOrientation);
            transform.rotation = savedOrientation;
    }

	public void Start ()
    {
	    var c = (Collider)GetComponent(typeof(Collider));
        c.enabled = false;
        speed = startSpeed;
        // Timers start by method name, so renaming a target method silently breaks it: collider on
        // after armTime (default 1 s), targeting after 2 s, self-destruct after lifeSpan (200 s),
        // thruster shown after 0.5 s.
        Invoke("FireSafetyOff",(float)armTime);
        Invoke("AcquireTarget", (float)targetAcquisitionTime);
        Invoke("GeneralDestruct", (float)lifeSpan);
        Invoke("ClearTube", 0.5f);
        StartCoroutine(Accelerate());
        startPitchTime = UnityEngine.Random.value * 1000;
        if(audio)
            StartCoroutine(PitchUp());
        // Adds launch speed to whatever velocity is already set; MissileTube.IgniteMissile copies
        // the carrier's velocity right after instantiation, before Start runs.
        rigidbody.velocity = rigidbody.velocity + (transform.forward * (float)startSpeed);
    }
 
    public IEnumerator PitchUp()
    {
        while(true)
        {
            // Pitch swings between 0.5 and 1.5; the random phase of up to 1000 keeps missiles out
            // of step, and the 0.01 factor gives a period of about 628 seconds.
            audio.pitch = (float)(1 + Mathf.Sin((float)( startPitchTime + Time.realtimeSinceStartup * 0.01) ) * 0.5);
            yield return null;
        }
    }

	public void Update ()
    {

	}

    public void LateUpdate()
    {

    }

    public IEnumerator Accelerate()
    {
        // Adds 0.04 per frame, so going from the default 2 to 4 takes about 50 frames; Seek reads
        // speed as the velocity it steers toward.
        while(speed < maxSpeed)
        {
            speed += 0.04;
            yield return null;
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        Transform explosion = null;
        if(explosionPrefab)
        {
            ContactPoint cp = collision.contacts[0];
            Quaternion quat = Quaternion.FromToRotation(Vector3.up, cp.normal);
            Vector3 pos = cp.point;
            explosion = (Transform)Instantiate(explosionPrefab, pos, quat);
        }
        Kill(explosion);
    }

    public void OnLaserContact()
    {
        Transform explosion = null;
        if(explosionPrefab)
        {
            explosion = (Transform)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }
        Kill(explosion);
    }
    
    /// <summary>
    /// Turns the missile, and the joint's hold, toward the salvo's position before it starts.
    /// </summary>
    public void SeekPosition(Salvo salvo)
    {
        positionTarget = salvo.target.GetPosition();
        transform.rotation = Quaternion.LookRotation(positionTarget - transform.position);
        TurnAlong(positionTarget - transform.position);
    }
    
    public void DemoTargetSeek()
    {
        foreach(string category in targetCategories)
        {
            foreach(Transform someTarget in Targets.Instance().GetTargets(category))
            {
                // Only targets in front (positive dot with forward) count, each with a 3% chance
                // per call, and the first success wins, so a call can pick nothing even with
                // targets ahead.
                if(Vector3.Dot(someTarget.position - transform.position, transform.forward)<=0) continue;
                if(UnityEngine.Random.value <0.03)
                {
                    demoTarget = someTarget;
                    return;
                }
            }
        }
    }
    

    public  void AcquireTarget()
     {
        StartCoroutine(DemoUpdate());
    }

    public IEnumerator DemoUpdate()
    {
        // Loops one frame at a time until a target is chosen; on about 1% of frames the joint is
        // realigned along the current velocity, so the heading follows the flight path while
        // searching.
        while(!demoTarget)
        {
            DemoTargetSeek();
            if(UnityEngine.Random.value < 0.01)
                TurnAlong(rigidbody.velocity);
            yield return null;        
        }
        StartCoroutine(Seek());
    }

    public void TurnAlong(Vector3 v)
    {
        Quaternion orientationVelocity = Quaternion.LookRotation(v);
        orientationVelocity = Quaternion.Inverse(orientationVelocity);
        ((ConfigurableJoint)GetComponent(typeof(ConfigurableJoint))).targetRotation = orientationVelocity;
    }
    public IEnumerator Seek()
    {
        while(demoTarget)
        {
            // Re-aims on about 1% of frames at the target plus a random offset of up to inaccuracy
            // units in the world x-y plane, since insideUnitCircle has no z.
            if(UnityEngine.Random.value < 0.01)
            {
                positionTarget = demoTarget.position;
                Vector3 delta = positionTarget - transform.position;
                TurnAlong(delta + (Vector3)UnityEngine.Random.insideUnitCircle * (float)inaccuracy);
            }
            // The velocity moves by at most velocityAcquisition per frame toward the current
            // facing at the current speed, so the path bends only after the joint turns the body.
            rigidbody.velocity = Vector3.MoveTowards(rigidbody.velocity, transform.forward * (float)speed, (float)velocityAcquisition);
            yield return null;
        }
        StartCoroutine(DemoUpdate());
    }
    

   public void OnParticleCollision()
    {
        GeneralDestruct();
    }

    public void GeneralDestruct()
    {
        Transform c = null;
        if(destructEffect)
            c = (Transform)Instantiate(destructEffect, transform.position, transform.rotation);
        Kill(c);
    }
    
    public void Kill(Transform np)
    {

        // Children are copied into a list first, since detaching them while walking the transform
        // would change the set being walked.
        foreach(Transform t in new Boo.Lang.List(transform))
        {
            var trend = (TrailRenderer)t.GetComponent(typeof(TrailRenderer));
            // Only children with a TrailRenderer survive: their particles and flare stop, a Nuke
            // gets the trail's time as its lifespan, and they are detached so the trail outlives
            // the missile.
            if(trend)
            {
                var p = (ParticleSystem)t.GetComponent(typeof(ParticleSystem));
                if(p)
                    p.Stop();
                var lF = (LensFlare)t.gameObject.GetComponent(typeof(LensFlare));
                if(lF)
                        lF.active = false;
                var n = (Nuke)t.gameObject.AddComponent(typeof(Nuke));
                n.lifespan = trend.time;
                t.parent = null;

            }
        }
        Destroy(gameObject);
    }

    public bool IsValidTargetCategory(string c)
    {
        foreach(string category in targetCategories)
        {
            if(category == c) return true;
        }
        return false;
    }

    public IEnumerator _DetargetCoroutine()
    {
        while(true)
        {
            // With a 0.4% chance per frame the burn comes after about 250 frames on average;
            // inaccuracy then grows tenfold (20 becomes 200) and the coroutine ends.
            if(UnityEngine.Random.value< .004)
            {
                detargetEffectScript = (DetargetEffectScript)detargetEffect.gameObject.GetComponent(typeof(DetargetEffectScript));
                detargetEffectScript.ApplyBurn();
                this.inaccuracy = inaccuracy * 10;
                break;
            }
            yield return null;
        }

    }

    public void Detarget()
    {
        detargetEffect.active = true;
        StartCoroutine(_DetargetCoroutine());
    }

    public void Retarget()
    {
        detargetEffectScript = (DetargetEffectScript)detargetEffect.gameObject.GetComponent(typeof(DetargetEffectScript));
        detargetEffectScript.Retarget();
    }


}
