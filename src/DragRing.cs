/*
 * Draws a thin ring on a ground plane and lets the user drag its radius with the mouse. Each
 * frame, GuiTap projects the mouse ray onto the y = 0 plane. A press within epsilon of the current
 * radius grabs the ring, and while it is held the radius follows the hit point's distance. Update
 * then rebuilds the CircleMesher mesh from radius and epsilon; that component is fetched in Start,
 * so it must be on the same object.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DragRing : MonoBehaviour {
    /// <summary>
    /// Plane through the world origin with an upward normal, independent of the ring's own height.
    /// </summary>
    protected Plane plane = new Plane(new Vector3(0, 1, 0), new Vector3(0, 0, 0));
    protected bool clicked;
    protected CircleMesher circleMesher;
    public double radius = 3;
    protected double epsilonBase = 0.003;
    protected double epsilon = 0.003;
    
    public void Start() {
        this.circleMesher = ((CircleMesher)GetComponent(typeof(CircleMesher)));
    }
    
    public void Update() {
        this.GuiTap();
        this.circleMesher.innerRadius = radius - epsilon;
        this.circleMesher.outerRadius = radius + epsilon;
        // About one segment per unit of circumference: radius 3 gives 18.
        this.circleMesher.segments = Mathf.Floor(((float)(2 * Mathf.PI * radius)));
        this.circleMesher.CreateCircleMesh();
    }
    
    public void GuiTap() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float enter;
        plane.Raycast(ray, out enter);
        // Half-width grows with camera height: at y = 30, sqrt(0.003 × 30) = 0.3, so the ring
        // stays visible and easy to grab from further away.
        this.epsilon = Mathf.Sqrt(((float)(this.epsilonBase * Camera.main.transform.position.y)));
        var hitPoint = ray.GetPoint(enter);
        var distance = (hitPoint - transform.position).magnitude;
        if ((!(distance < radius - epsilon)) && (!(distance > radius + epsilon)) && Input.GetMouseButtonDown(0)) {
            clicked = true;
        }
        if (clicked) {
            radius = distance;
        }
        // Releasing the button ends the drag; the radius keeps its last value.
        if (Input.GetMouseButtonUp(0)) {
            clicked = false;
        }
    }
}
