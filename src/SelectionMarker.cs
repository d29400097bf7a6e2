/*
 * Draws a ring around its parent object, coloured by height through Grids.GetColor, with a radius
 * taken from the parent's GuiInfo when one exists. Each child is a marker pinned to y = 0. A line
 * runs from the ring down to the marker.
 */
using System;
using UnityEngine;

[Serializable]
public class SelectionMarker : MonoBehaviour {

    protected double radius;
    protected LineRenderer line;
    protected AutoSteer steering;
    protected LineRenderer lineRenderer;

    public SelectionMarker() {
        this.radius = 1.0;

    }

    public void ResizeEvent() {
        this.renderer.material.SetFloat("_Radius", (float)radius);
        this.renderer.material.SetColor("_Color1", Grids.Instance.GetColor(this.transform.position.y));
        // Scale is 2r + 1, so GuiInfo's default radius of 10 gives a scale of 21.
        this.transform.localScale = (new Vector3(1.0f, 1.0f, 1.0f) * (float)(radius * 2.0 + 1.0));

        // Lines
        {
            foreach(Transform t in transform)
            {
                // Puts the children at the steering target's height. Update resets them to y = 0
                // every frame.
                double y = steering.target.y;
                Vector3 v = t.position;
                v.y = (float)y;
                t.position = v;

                t.renderer.material.SetFloat("_Radius", (float)radius);
                t.renderer.material.SetColor("_Color1", Grids.Instance.GetColor(t.position.y));
            }
        }

        // Update uses this cached line, so ResizeEvent must run first; Start does this.
        this.line = (LineRenderer)GetComponent(typeof (LineRenderer));
    }

	public void Start () {

        steering = (AutoSteer)this.transform.parent.GetComponent(typeof (AutoSteer));
        if(this.transform.parent)
        {
            GuiInfo guiInfo = (GuiInfo)this.transform.parent.GetComponent(typeof (GuiInfo));
            if(guiInfo)
                radius = guiInfo.radius;

        }

        ResizeEvent();
    }

    public void Update() {
        this.renderer.material.SetColor("_Color1", Grids.Instance.GetColor(this.transform.position.y));

        line.SetPosition(0, this.transform.position);
        // With several children, the line's end point is left at the last child.
        foreach(Transform t in transform)
        {
            double y = 0;
            Vector3 v = t.position;
            v.y = (float)y;
            t.position = v;

            t.renderer.material.SetColor("_Color1", Grids.Instance.GetColor(0));
            line.SetPosition(1, t.position);
        }

    }

}
