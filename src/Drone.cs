/*
 * Moves a selectable unit toward a destination transform and draws a line toward it. Start finds
 * the Selector, broadcasts category to children and moves destination under the drone's parent so
 * it does not follow the drone. Each frame the drone moves and turns toward targetRotation. While
 * it is selected, a shift-left-click places destination where the mouse ray meets the y=0 plane.
 * The selection callbacks show or hide the destination.
 */
using UnityEngine;
using System;

[Serializable]
public class Drone : MonoBehaviour {

    public string category;
    public Transform destination;
    public double speed;
    
    protected Selector selector;
    protected LineRenderer lineRenderer;
    
    protected Quaternion targetRotation;
    
    public Drone () {
        speed = 0.01;
        targetRotation = Quaternion.identity;
    }
    
    public void Start () {
      selector = (Selector)this.GetComponent (typeof(Selector) );
      BroadcastMessage("SetCategory", category);
      
      // Once destination is a sibling rather than a child, it stays in place while the drone moves
      // toward it.
      destination.parent = transform.parent;
        
        lineRenderer = (LineRenderer)GetComponent(typeof(LineRenderer));
        
        lineRenderer.SetVertexCount(2);
        LineAdjust();
        
    }
    
    public void Update () {
    
        transform.position = Vector3.MoveTowards (transform.position, destination.position, (float)(speed*Time.deltaTime));
        // The turn rate is speed×100 degrees per second, e.g. the default 0.01 gives 1 degree per
        // second.
        transform.rotation = Quaternion.RotateTowards (transform.rotation, targetRotation, (float)(speed*Time.deltaTime*100));
        
        UI ();
        
        lineRenderer.SetPosition(0, transform.position);
        LineAdjust();
    
    }
    
    public void UI () {
        if (selector.IsSelected())
        {
            if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftShift)) {
                
                var ray =  Camera.main.ScreenPointToRay (Input.mousePosition);
                float enter=0f;
                
                var plane = new Plane(new Vector3(0,1,0), new Vector3(0,0,0));
                plane.Raycast(ray, out enter);                
                var p = ray.GetPoint(enter);
                destination.position = p;
                
                LineAdjust();
                
                var v = destination.position - transform.position;
                // Zeroing y makes the target rotation a pure heading about the vertical axis.
                v.y = 0;
                targetRotation = Quaternion.LookRotation(v);
            }
        }
    }
    
    public void LineAdjust() {
        var v = destination.position - transform.position;
            // The line stops 0.25 units short of the destination.
            v -= v.normalized*0.25f;
            
            lineRenderer.SetPosition(1, transform.position + v);
    }
    
    
    public void OnSelect () {
        destination.active = true;
    }
    
    public void OnDeselect () {
        destination.active = false;
    }
}
