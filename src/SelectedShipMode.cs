/*
 * Control mode while a ship is selected: a left click raycasts to switch the selection, a release
 * broadcasts a control point, and a right click broadcasts a salvo launch. Each handler returns
 * the mode to use next.
 */
using UnityEngine;
using System;

[Serializable()]
public class SelectedShipMode : BaseControlMode {

	protected GameObject ship;

	public SelectedShipMode(GameObject _ship) {
		// The given object is the clicked child collider, so the ship is taken as its parent.
		ship = _ship.transform.parent.gameObject;
	}

	public override BaseControlMode Click(Vector3 p) {
		// The ray comes from the current mouse position, not from p, and reaches 1000 units. A hit
		// with any other tag, or no hit at all, keeps this mode.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Raycast(ray, out hit, 1000)) {
			Transform hitTransform = hit.collider.transform;
			if(hitTransform) {
				Debug.Log("Rayhit "+hitTransform.gameObject.tag);
				if(hitTransform.gameObject.tag == "Ships") {
					Debug.Log("Selecting");
					return new SelectedShipMode(hitTransform.gameObject);
				} else if(hitTransform.gameObject.tag == "ControlMarker") {
					Debug.Log("Selecting a Marker");
					return new ControlMarkerMode(hitTransform.gameObject);
				}
			}
		}
		return this;
	}
	public override BaseControlMode UnClick(Vector3 p) {
		ship.BroadcastMessage("AddVisibleControlPoint", p);
		return this;
	}
	public override BaseControlMode RightClick(Vector3 p) {
		Target t = new Target(p);
		ship.BroadcastMessage("LaunchSalvo", t);
		return this;
	}
}
