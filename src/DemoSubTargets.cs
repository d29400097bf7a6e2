/*
 * Treats each direct child of this object as a separately targetable part of the ship above it.
 * Start gives each child a Damageable whose master is the parent's VidDamage, if one exists.
 * SubTargetAdd registers the children with Targets under the broadcast category.
 * FatalEventRegister arranges for the children to be destroyed when the VidDamage fires, and
 * SubTargetCollect passes each child to a given callable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoSubTargets : MonoBehaviour {
    public void Start() {
        var bVid = ((VidDamage)transform.parent.GetComponent(typeof(VidDamage)));
        if (bVid) {
            foreach (UnityEngine.Transform t in transform) {
                var dmg = ((Damageable)t.gameObject.AddComponent(typeof(Damageable)));
                dmg.SetMaster(bVid);
            }
        }
    }
    /// <summary>
    /// Reached through DemoShip's Start broadcast; category is expected to be the ship's category
    /// string.
    /// </summary>
    public void SubTargetAdd(object category) {
        foreach (UnityEngine.Transform t in transform) {
            Targets.Instance().AddTarget(((string)category), t, null);
        }
    }
    public void Update() {
    }
    public void Deactivation() {
        foreach (UnityEngine.Transform t in transform) {
            UnityEngine.Object.Destroy(t.gameObject);
        }
    }
    public void FatalEventRegister(VidDamage vd) {
        vd.Register(new ActionCallable(Deactivation));
    }
    public void SubTargetCollect(Boo.Lang.ICallable collectFn) {
        foreach (UnityEngine.Transform t in transform) {
            collectFn.Call(new object[] {
                        t
                    });
        }
    }
}
