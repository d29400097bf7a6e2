/*
 * Runs a ship's missile hatch and launches by messages broadcast through its own hierarchy. Start
 * announces the ship's category and the ship itself to its child components. Tubes register
 * callables, and a fire-control component receives a launch delegate. A launch needs an open
 * hatch; otherwise the request only starts the hatch toggle, and after a launch SnapCount blocks
 * further launches for about one second. The hatch moves Closed, then Moving, then Open or Closed
 * after a 4-second Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoShip : MonoBehaviour {
    public String category;
    public int topSpeed = 2;
    public double maxThrust = 0.5D;
    public eHatchState hatchState = eHatchState.Closed;
    protected double snapCount;
    protected Boo.Lang.List tubes = new Boo.Lang.List();
    public void Start() {
        // BroadcastMessage reaches this object and every descendant.
        BroadcastMessage("SubTargetAdd", category);
        BroadcastMessage("SetCategory", category);
        BroadcastMessage("TubeRegister", this);
        BroadcastMessage("RegisterShield", transform);
    }
    public void Update() {
    }
    public void DemoHatchToggle() {
        if ((hatchState == eHatchState.Closed)) {
            hatchState = eHatchState.Moving;
            BroadcastMessage("HatchToggle");
            CancelInvoke();
            Invoke("HatchOpen", 4);
        }
        // Separate ifs are still exclusive because the first sets Moving; while Moving, a toggle
        // does nothing.
        if ((hatchState == eHatchState.Open)) {
            hatchState = eHatchState.Moving;
            BroadcastMessage("HatchToggle");
            // Cancels any pending HatchOpen or HatchClose so that only the newly scheduled one
            // lands.
            CancelInvoke();
            Invoke("HatchClose", 4);
        }
    }
    public void HatchOpen() {
        hatchState = eHatchState.Open;
    }
    public void HatchClose() {
        hatchState = eHatchState.Closed;
    }
    
    /// <summary>
    /// The demo's broadcasts send the categories alone; they fire the standard missiles.
    /// </summary>
    public void DemoLaunchMissiles(object targetCategories) {
        DemoLaunchMissiles(targetCategories, WeaponTypes.WarHeadMissile);
    }

    public void DemoLaunchMissiles(object targetCategories, WeaponTypes launchType) {
        // A nonzero snapCount means the launch cooldown is still running.
        if (!(snapCount <= 0)) {
            return ;
        }
        if (!(hatchState == eHatchState.Open)) {
            DemoHatchToggle();
        } else {
            foreach (object tube in tubes) {
                ((Boo.Lang.ICallable)tube).Call(new object[] { targetCategories, launchType });
            }
            StartCoroutine(SnapCount());
        }
    }
    
    public IEnumerator SnapCount() {
        // Counts down by frame time, so launches unlock about one second after firing.
        snapCount = 1;
        while (snapCount > 0) {
            snapCount -= Time.deltaTime;
            yield return null;
        }
    }
    public void RegisterTube(Boo.Lang.ICallable tube) {
        tubes.Add(tube);
    }
    public void RegisterFireControl(Boo.Lang.ICallable f) {
        f.Call(new object[] { new LaunchCallable(DemoLaunchMissiles) });
    }
}
