/*
 * Marks recorded path samples under the mouse. Each frame GuiTap casts the mouse ray onto the y =
 * 0 plane, finds the nearest entry in positions, moves a sphere marker there and labels it with
 * the matching velocity. Releasing the left button within one unit of that sample asks
 * ShipInstructions for the widget at its time stamp and sends it Activate. positions, timeStamps
 * and velocities are parallel lists read by the same index.
 */
using System;
using UnityEngine;
using Boo.Lang;
using System.Collections.Generic;

[System.Serializable]
public class NavPath : MonoBehaviour
{
    protected Plane plane = new Plane( new Vector3(0, 1, 0), new Vector3(0,0,0) );
    protected Transform marker;
    protected Transform markerText;
    protected List positions = new List();
    protected List timeStamps = new List();
    protected List velocities = new List();

    public void Start()
    {
        marker = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;

        // The label comes from a Resources prefab named TextObject and sits 2 units above the
        // marker.
        markerText = (Transform)Instantiate(Resources.Load("TextObject", typeof(Transform)));

        markerText.transform.parent = marker;
        markerText.transform.localPosition = new Vector3(0,2, 0);

        TextMesh text = (TextMesh)markerText.GetComponent(typeof(TextMesh));
        text.text = "hello";
    }

	public void Update ()
    {
        GuiTap();
	}

    public void SetPositions(object _positions)
    {
        positions = (List)_positions;
    }

    public void SetTimeStamps(object _timeStamps)
    {
        timeStamps = (List)_timeStamps;
    }

    public void SetVelocities(object _velocities)
    {
        velocities = (List)_velocities;
    }


    public float Dist(Vector3 a, Vector3 b)
    {
        return (a-b).magnitude;
    }
    
    public void GuiTap()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float hit;
        plane.Raycast(ray, out hit);
        Vector3 besty = ray.GetPoint(hit);

        //mark the selected time point.
        Vector3 touched = new Vector3(0, 0, 0);
        float lastBest = 0;
        double time = 0;
        int closest = 0;
        bool found = false;
        int counter = 0;
        foreach(Vector3 pos in positions)
        {
            hit = Dist(pos, besty);
            // Linear search for the smallest distance; the first sample seeds the best, so with an
            // empty list nothing is marked.
            if(!found || hit < lastBest)
            {
                lastBest = hit;
                found = true;
                touched = pos;
                // Time stamps must be stored as boxed doubles for this cast to succeed.
                time = (double)timeStamps[counter];
                closest = counter;
            }
            counter ++;
        }

        if(found)
        {
            marker.transform.position = touched;
            TextMesh text = (TextMesh)markerText.GetComponent(typeof(TextMesh));
            text.text = velocities[closest].ToString();

            //if player touches....
            if((touched - besty).magnitude < 1)
            {
                if(Input.GetMouseButtonUp(0))
                    OpenGadgies(time, touched);
            }
        }
    }


    /// <summary>
    /// time and position arrive as object and are unboxed to double and Vector3 for
    /// ShipInstructions.GetWidget.
    /// </summary>
    public void OpenGadgies(object time, object position)
    {        
        Debug.Log("NavPath.OpenGadgies");
        ShipInstructions SI = (ShipInstructions)GetComponent(typeof(ShipInstructions));
        
        Transform kNode = SI.GetWidget((double)time, (Vector3)position);
        kNode.SendMessage("Activate");
    }


}
