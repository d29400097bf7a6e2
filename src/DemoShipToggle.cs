/*
 * Manages the ships that are direct children of this object: cycles camera focus, registers GUI
 * actions and orders missile launches at opponents' categories. Start collects the ship list and
 * registers the actions with DemoGui, which needs DemoGui.me to be set already, then broadcasts a
 * hatch toggle to every ship. Each frame, keyboard shortcuts call the same actions. In
 * missile-follow mode, when the camera's target is gone, it moves to another missile, or back to a
 * ship when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DemoShipToggle : MonoBehaviour {
    protected int activeIndex;
    protected Transform activeShip;
    protected int available;
    protected Boo.Lang.List elements = new Boo.Lang.List();
    public Transform cameraNode;
    protected eDemoFocusMode mode = eDemoFocusMode.targetShip;
    public void Start() {
        // Each direct child counts as one ship; available holds their number.
        foreach (Transform t in transform) {
            available++;
            elements.Add(t);
        }
        activeShip = ((Transform)elements[0]);
        DemoGui.Register(new ActionCallable(ToggleShip), eDemoGuiFunction.SwitchShips);
        DemoGui.Register(new ActionCallable(LaunchMissilesShip), eDemoGuiFunction.FireMissilesShip);
        DemoGui.Register(new ActionCallable(LaunchMissilesShipAsteroid), eDemoGuiFunction.FireMissilesShipAsteroid);
        DemoGui.Register(new ActionCallable(LaunchMissilesAsteroid), eDemoGuiFunction.FireMissilesAsteroid);
        DemoGui.Register(new ActionCallable(MissileFollow), eDemoGuiFunction.FollowMissiles);
        HatchToggle();
    }
    public void ToggleShip() {
        print("Toggle Ship");
        print(activeIndex);
        print(activeShip);
        this.mode = eDemoFocusMode.targetShip;
        activeIndex++;
        // Wraps to the first ship after the last.
        if (activeIndex >= available) {
            activeIndex = 0;
        }
        activeShip = ((Transform)elements[activeIndex]);
        ((DemoCamera)cameraNode.GetComponent(typeof(DemoCamera))).SetTarget(activeShip);
    }
    /// <summary>
    /// Returns each distinct category that differs from the active ship's category.
    /// </summary>
    public Boo.Lang.List GetOpponentCategory() {
        Boo.Lang.List ret = new Boo.Lang.List();
        foreach (Transform t in elements) {
            var ds = ((DemoShip)t.GetComponent(typeof(DemoShip)));
            if (ds.category != ((DemoShip)activeShip.GetComponent(typeof(DemoShip))).category && ds) {
                ret.AddUnique(ds.category);
            }
        }
        return ret;
    }
    public void HatchToggle() {
        var ds = ((DemoShip)activeShip.GetComponent(typeof(DemoShip)));
        var cat = ds.category;
        foreach (Transform t in elements) {
            t.BroadcastMessage("DemoHatchToggle");
        }
    }
    public void LaunchMissilesShipAsteroid() {
        // List addition yields the opponent categories followed by "Asteroid".
        activeShip.BroadcastMessage("DemoLaunchMissiles", (GetOpponentCategory() + new Boo.Lang.List(new object[] {
                    "Asteroid"
                }, true)));
    }
    /// <summary>
    /// Every ship that shares the active ship's category fires at the opponents.
    /// </summary>
    public void LaunchMissilesShip() {
        var ds = ((DemoShip)activeShip.GetComponent(typeof(DemoShip)));
        var cat = ds.category;
        foreach (Transform t in elements) {
            if (cat == ((DemoShip)t.GetComponent(typeof(DemoShip))).category) {
                t.BroadcastMessage("DemoLaunchMissiles", GetOpponentCategory());
            }
        }
    }
    public void LaunchMissilesShipAll() {
        var table = new Boo.Lang.Hash();
        // Fixed pairing: each of Ship1 and Ship2 targets the other.
        table["Ship2"] = "Ship1";
        table["Ship1"] = "Ship2";
        foreach (Transform t in elements) {
            var t1 = ((DemoShip)t.GetComponent(typeof(DemoShip)));
            var c = t1.category;
            t.BroadcastMessage("DemoLaunchMissiles", new Boo.Lang.List(new object[] {
                        table[c]
                    }, true));
        }
    }
    public void LaunchMissilesAsteroid() {
        activeShip.BroadcastMessage("DemoLaunchMissiles", new Boo.Lang.List(new object[] {
                    "Asteroid"
                }, true));
    }
    public void MissileFollow() {
        this.mode = eDemoFocusMode.followMissile;
        var elements = new Boo.Lang.List();
        // Iterates the children of the Missiles.me transform as the candidate missiles.
        foreach (UnityEngine.Transform t in Missiles.me) {
            var m = ((Missile)t.GetComponent(typeof(Missile)));
            elements.Add(t);
        }
        var count = elements.Count;
        if (count > 0) {
            count = Mathf.Clamp((count - 1), 0, count);
            var cam = ((DemoCamera)cameraNode.GetComponent(typeof(DemoCamera)));
            // Random.value can be exactly 1, giving an index equal to Count; Min caps it at the
            // last index, so with 4 missiles the result is 3.
            cam.SetTarget(((UnityEngine.Transform)elements[Mathf.Min((int)(UnityEngine.Random.value * elements.Count), count)]));
        }
    }
    public void ModeUpdate() {
        // A destroyed target compares as false, so the camera moves to another missile, and back
        // to a ship if none are left.
        if (((mode == eDemoFocusMode.followMissile) && !((DemoCamera)cameraNode.GetComponent(typeof(DemoCamera))).GetTarget())) {
            MissileFollow();
            if (!((DemoCamera)cameraNode.GetComponent(typeof(DemoCamera))).GetTarget()) {
                ToggleShip();
            }
        }
    }
    public void Update() {
        ModeUpdate();
        if (Input.GetKeyDown("t")) {
            ToggleShip();
        }
        if (Input.GetKeyDown("f")) {
            MissileFollow();
        }
        if (Input.GetKeyDown("m")) {
            LaunchMissilesShip();
        }
        if (Input.GetKeyDown("r")) {
            // Reloads the scene named "Demo".
            Application.LoadLevel("Demo");
        }
        if (Input.GetKeyDown("a")) {
            LaunchMissilesShipAll();
        }
    }
}
