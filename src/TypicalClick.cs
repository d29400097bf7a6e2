/*
 * Shared left-click handling. It raycasts from the mouse up to 1000 units and returns a new
 * SelectedShipMode for an object tagged Ships, a ControlMarkerMode for ControlMarker, or the mode
 * passed in otherwise.
 */
using UnityEngine;

[System.Serializable]
public class TypicalClick : System.Object
{
    public static BaseControlMode Click (Vector3 p, BaseControlMode mode) {
      var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
      RaycastHit rayHit = new RaycastHit ();
       
      if (Physics.Raycast (ray, out rayHit, 1000)) {
        var t = rayHit.collider.transform;
  if (t) {
    Debug.Log ("Rayhit "+t.gameObject.tag);
    // Ships is checked before ControlMarker, and each returns at once.
    if (t.gameObject.tag == "Ships") {
      Debug.Log ("Selecting");
      return new SelectedShipMode (t.gameObject);
            }
         if (t.gameObject.tag == "ControlMarker") {
      Debug.Log ("Selecting a Marker");
      return new ControlMarkerMode(t.gameObject);      
    }
      
      }
      }
      
      
      return mode;
    
    }
}
