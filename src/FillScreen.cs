/*
 * Draws the assigned texture stretched across the whole screen on every GUI pass, ignoring aspect
 * ratio, with alpha blending on.
 */
using UnityEngine;

public class FillScreen : MonoBehaviour {
	
	public Texture texture;
	
	public void Start () {
	
	}
	
	public void Update () {
		
	}
	
	public void OnGUI ()
	{
		var rect = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(rect, texture, ScaleMode.StretchToFill, true, 1.0F);
	}
}
