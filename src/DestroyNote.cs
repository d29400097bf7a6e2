/*
 * Raises odEvent when its object is destroyed, so subscribers learn of the destruction.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

public delegate void odAction();

[Serializable]
public class DestroyNote : MonoBehaviour {
    public void Start() {
    }
    public void Update() {
    }
    public event odAction odEvent;
    protected internal void raise_odEvent() {
        // Copying the delegate first means that the list that was null-checked is the same list
        // that gets invoked.
        var tmpEvent = (odEvent);
        if ((null != tmpEvent)) {
            tmpEvent();
        }
    }
    public void OnDestroy() {
        this.raise_odEvent();
    }
}
