using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoTarget : MonoBehaviour {
    public void Start() {
    }
    public void Update() {
    }
    /// <summary>
    /// Detaches every child as a free, gravity-less rigid body; children are unparented in a second
    /// loop over a copy of the children, so that no enumeration runs over a changing hierarchy.
    /// </summary>
    public void _OnCollisionEnter(UnityEngine.Collision collision) {
        foreach (UnityEngine.Transform t in transform) {
            t.gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
            t.gameObject.rigidbody.useGravity = false;
            t.gameObject.rigidbody.mass = 33.33F;
            t.gameObject.rigidbody.drag = 0F;
        }
        foreach (UnityEngine.Transform t2 in new Boo.Lang.List(transform)) {
            t2.parent = null;
        }
    }
}
