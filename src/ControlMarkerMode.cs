/*
 * Active while a control marker is selected. Dragging moves the marker to the floor point and
 * releasing returns to WaitingSelectMode. A click goes to whatever mode TypicalClick returns, or
 * back to waiting.
 */
using UnityEngine;

[System.Serializable]
public class ControlMarkerMode : BaseControlMode
{	
	protected GameObject controlMarker;
	
	public ControlMarkerMode (GameObject _controlMarker){
		controlMarker = _controlMarker;
	}
	
	public override BaseControlMode Click (Vector3 p) {
		BaseControlMode i = TypicalClick.Click(p, null);
		return i ?? new WaitingSelectMode();
	}
	
	public override BaseControlMode Drag (Vector3 p) {
		Debug.Log(p);
		controlMarker.SendMessage("SetPosition", p);
		return this;
	}
	
	public override BaseControlMode UnClick (Vector3 p) {
		return new WaitingSelectMode();
	}
		
}
