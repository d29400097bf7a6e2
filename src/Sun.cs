/*
 * Turns to face the main camera every frame. Start stores the camera's distance from this object
 * in delta.
 */
using UnityEngine;
using System;

[Serializable]
public class Sun : MonoBehaviour {
    protected float delta;

    public Sun()
    {
    }

    public void Start() {
        delta = (Camera.main.transform.position - transform.position).magnitude;
    }

    public void Update() {
        transform.LookAt(Camera.main.transform.position);
    }
}
