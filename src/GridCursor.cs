/*
 * Moves a cursor to the point where the mouse ray meets the horizontal plane through the origin.
 * The cursor is exposed as a singleton that Awake sets. Each frame it pulses its radius while Left
 * Shift is held, then stops moving for that frame if the GUI is busy. Start registers callbacks
 * with GUIMaster that hide the cursor while the GUI is busy and show it again afterwards.
 * ResizeEvent pushes the radius to the shader and scales the object to match.
 */
using System;
using UnityEngine;

[Serializable]
public class GridCursor : MonoBehaviour {

    [NonSerialized]
    protected static GridCursor me;

    protected double radius;
    protected double startTime;
    protected bool radiating;

    public GridCursor() {
        this.radius = 1d;
    }


    /// <summary>
    /// Null until a GridCursor's Awake has run. If there are several, the last Awake wins.
    /// </summary>
    public static GridCursor Instance { get {
            return me;
        } }

    public void Awake() {
        me = this;
    }

	public void Start () {
        ResizeEvent();
        RegisterWithGUI();
	}

    public void ResizeEvent() {
        this.renderer.material.SetFloat("_Radius", (float)radius);
        // Scale is 2r + 1, so the default radius of 1 gives a scale of 3.
        this.transform.localScale = (new Vector3(1.0f, 1.0f, 1.0f) * (float)(radius * 2.0 + 1.0));
    }

    public void Init() {
    }

	public void Update () {
        // Runs before the busy check, so the pulse keeps animating while the GUI is busy.
        Radiate();

        // Business checker
        {
            if(GUIMaster.Instance.IsBusy())
                return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane plane  = new Plane(Vector3.up, Vector3.zero);
        float distance;
        plane.Raycast(ray, out distance);
        Vector3 v = ray.GetPoint(distance);

        // Only x and z follow the mouse; the cursor keeps its own height.
        this.transform.position = this.transform.position.WithX(v.x).WithZ(v.z);

        Vector3 pos = this.transform.position;
        // Packs the world position into a Color to hand it to the shader. Color components are
        // plain floats, so values outside 0..1 pass through.
        this.renderer.material.SetColor("_Origin", new Color(pos.x, pos.y, pos.z, 1));

        if(Input.GetKey(KeyCode.LeftShift)) {
            SetRadiate(true);
        }
        else {
            SetRadiate(false);
        }
    }

    public void OnGUIBusy() {
        this.renderer.enabled = false;
    }
    public void OnGUIBail() {
        this.renderer.enabled = true;
    }

    public void RegisterWithGUI() {
        GUIMaster.Instance.RegisterOnBusy(new ActionCallable(OnGUIBusy));
        GUIMaster.Instance.RegisterOnBail(new ActionCallable(OnGUIBail));
    }

    public void SetRadiate(bool b) {
        if(b == radiating)
            return;
        
        // Stopping restores radius 1 at once. Starting records the time the cosine pulse counts
        // from.
        if(!b)
        {
            radius = 1.0;
            ResizeEvent();
        }
        else
        startTime = Time.fixedTime;
        radiating = b;
    }

    public void Radiate() {
        if(radiating) {
            // r = 0.5 + 0.5 cos(3t). At t = 0, r = 1. It reaches 0 near t = 1.05 s and is back at
            // 1 near 2.09 s, so the scale swings between 1 and 3.
            radius = 0.5 + Mathf.Cos((float)((Time.fixedTime - startTime) * 3.0)) * 0.5;
            ResizeEvent();
        }
    }

}

/// <summary>
/// Copies of a vector with one coordinate replaced.
/// </summary>
public static class Vector3Extensions {
    /// <summary>
    /// Vector3 is a struct, so v is a copy and the caller's vector is unchanged.
    /// </summary>
    public static Vector3 WithX(this Vector3 v, float x) {
        v.x = x;
        return v;
    }

    public static Vector3 WithZ(this Vector3 v, float z) {
        v.z = z;
        return v;
    }
}
