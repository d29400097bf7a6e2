/*
 * Spawns missiles from a launch point. IgniteMissile instantiates a prefab turned to face the
 * tube's right axis, registers it with Missiles and Targets, copies the tube's target categories
 * into it and gives it the velocity of the nearest rigidbody ancestor found in Start. Salvo
 * launches arrive through LaunchMissile, while DemoLaunch, handed to a DemoShip as a callback,
 * fires one delayed missile when a target lies off the right side.
 */
using System;
using UnityEngine;
using Boo.Lang;
using System.Collections.Generic;

[System.Serializable]
public class MissileTube : MonoBehaviour
{
    public Transform missileType;
    public Transform flakMissilePrefab;
    public Transform laserMissilePrefab;
    protected Transform rigidbodyOwner;
    protected Salvo activeSalvo = null;
    /// <summary>
    /// Default categories, used until DemoLaunch replaces this list with the one it receives.
    /// </summary>
    protected List targetCategories = new List(new object[] {"Ship"}, true);
    protected string category;

	public void Start ()
    {
        for(Transform t = transform.parent; t; t= t.parent)
        {
            if (t.rigidbody)
            {
                rigidbodyOwner = t;
                break;
            }
        }
	}
	
	public void Update ()
    {
	    
	}

    public Transform IgniteMissile(Transform _missileType)
    {
        // Rotating 90° about y turns the missile's forward onto the tube's right axis, the same
        // axis DemoLaunch tests.
        Transform o = (Transform)Instantiate(_missileType, transform.position, transform.rotation * Quaternion.Euler(0, 90, 0));
        Missiles.meII.AddMissile(o);
        Targets.Instance().AddTarget("Missile", o, null);
        Missile m = (Missile)o.GetComponent(typeof(Missile));
        m.stamp = category;
        print("something");
        
        foreach (object targetCategory in targetCategories)
                    m.targetCategories.Add(targetCategory);
        if(rigidbodyOwner)
        {
            o.rigidbody.velocity = rigidbodyOwner.rigidbody.velocity;
        }
        return o;
    }

    /// <summary>
    /// Launches a missile that joins the salvo and seeks its position.
    /// </summary>
    public void LaunchMissile(Salvo salvo)
    {
        Transform missile = IgniteMissile(missileType);
        // The missile's Start has not run yet, so SeekPosition sets its heading before the arming
        // timers begin.
        salvo.AddMissile(missile);
        ((Missile)missile.GetComponent(typeof(Missile))).SeekPosition(salvo);
    }

    public void DemoLaunch(object _targetCategories, WeaponTypes launchType)
    {
        if(launchType == WeaponTypes.FlakHeadMissile)
        {
            LaunchFlackBurst();
            return;
        }
        // The passed list itself is kept, not copied, and each later IgniteMissile call copies its
        // entries into the new missile.
        targetCategories = ((List)_targetCategories);
        List targets = new List();
        foreach(string category in targetCategories )
        {
            List candidates = Targets.Instance().GetTargets(category);
            if((object)candidates != null)
                targets.AddRange(candidates);
        }
        
        foreach(Transform t in targets)
        {
            // A dot above 0.6 means the target lies within about 53° of the right axis; only the
            // first such target triggers a launch, after a random delay under one second.
            float proximity = Vector3.Dot((t.position - transform.position).normalized, transform.right);
            if(proximity > 0.6f)
            {
                if(launchType == WeaponTypes.WarHeadMissile)
                    Invoke("WarHeadLaunch", UnityEngine.Random.value);
                else
                    Invoke("LaserHeadLaunch", UnityEngine.Random.value);
                break;
            }
        }
    }


//------------------

    public void _LaunchFlackBurst()
    {
        Transform o = (Transform)Instantiate(flakMissilePrefab, transform.position, transform.rotation * Quaternion.Euler(0, 90, 0));
    }

    public void LaunchFlackBurst()
    {
        Invoke("_LaunchFlackBurst", UnityEngine.Random.value);
    }
    public void LaserHeadLaunch()
    {
        IgniteMissile(laserMissilePrefab);
    }

    public void WarHeadLaunch()
    {
        IgniteMissile(missileType);
    }

    //Called by Ship
    public void TubeRegister(DemoShip ds)
    {
        ds.RegisterTube(new LaunchCallable(DemoLaunch));
    }
    public void SetCategory(string _category)
    {
        category = _category;
    }


}
