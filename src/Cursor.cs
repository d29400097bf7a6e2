/*
 * Follows the mouse on the y=0 floor plane and passes clicks, releases and drags to the current
 * control mode, replacing that mode with whatever each handler returns.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Cursor : MonoBehaviour
{
	protected Plane plane;
	protected BaseControlMode mode;
	protected bool lmDown;
	protected bool bleedLock;
		
	public Cursor ()
	{
		plane = new Plane(new Vector3(0,1,0), new Vector3(0,0,0));
		mode = new WaitingSelectMode();
	}
	
	// Use this for initialization
	public void Start ()
	{
		
	}
	
	/// <summary>
	/// A real mode change sets bleedLock, so the release after the click that switched modes is
	/// swallowed and never reaches the new mode's UnClick.
	/// </summary>
	public void NextMode (object _mode)
	{
		if (mode != _mode)
		{
			mode = (BaseControlMode)_mode;
			bleedLock = true;
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float pt;
		plane.Raycast(ray, out pt);
		
		transform.position = ray.GetPoint(pt);
		transform.rotation = Quaternion.identity;
		Inputs(ray.GetPoint(pt));
	}
		
	public void Inputs (Vector3 p)
	{
		if (Input.GetMouseButtonDown(0)){ // lmb pressed
			NextMode(mode.Click(p));
			lmDown = true;
		}
		if (Input.GetMouseButtonUp(0))	// lmb raised
			if (bleedLock) {
				bleedLock = false;		//stop events -> UnClick,RightClick,Click 
				lmDown = false;
			}
			else {
				mode = mode.UnClick(p);
				lmDown = false;
			}
		if (Input.GetMouseButtonDown(1)) // rmb pressed
			NextMode(mode.RightClick(p));
		if (Input.GetMouseButtonDown(2)) // mmb pressed
		{
		}
		// Drag runs on every frame the button is held, including the frame it was pressed.
		if (lmDown)
			mode = mode.Drag(p);
	}
}
