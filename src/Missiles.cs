/*
 * Holds the single missile container: Awake publishes the instance in static fields, and
 * AddMissile parents each new missile under it and passes that missile, as the only argument, to
 * every observer registered through NewMissileRegister.
 */
using Boo.Lang;

using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Missiles : MonoBehaviour
{

    [System.NonSerialized]
    public static Transform me;
    [System.NonSerialized]
    public static Missiles meII;
    protected List newMissileObservers;

    public Missiles()
    {
        newMissileObservers = new List();
    }
	
	public static Missiles Instance
	{
		get { return meII; }
	}
	
	public void Awake()
	{
		me = transform;
		meII = this;
	}
	
	public void Start()
	{
	}

	public void Update()
	{
	}
	
	public void AddMissile(Transform missile)
	{
		missile.parent = transform;
		foreach(ICallable f in newMissileObservers)
		{
			f.Call(new object[] { missile });
		}
	}
	
	public void NewMissileRegister(ICallable f)
	{
		newMissileObservers.Add(f);
	}
}
