/*
 * Fades a grid in or out by driving its material's _Alpha toward 1 or 0, and sets its _Color2
 * tint. Activate and Deactivate only set the target, and they start AlphaSeek only when none is
 * running. A running AlphaSeek reads targetAlpha every frame, so a reversal in mid-fade is picked
 * up by the same coroutine.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Grid		 : MonoBehaviour {
	public Color color	 = new Color(1, 1, 1, 0);
	protected Plane plane	 = new Plane(new Vector3(0, 1, 0), new Vector3(0, 0, 0));
	
	protected double currentAlpha	 = 1; // hackyas
	protected double targetAlpha	 = 1; // hackyas
	
	protected bool seeking	 = false;
	
	public void Start(){
		renderer.material.SetColor("_Color2", color);
		renderer.material.SetFloat("_Alpha", 0);
		renderer.material.SetFloat("_Alpha", (float)currentAlpha);
	}
	
	public void SetColor(Color _color){
		color	 = _color;
		renderer.material.SetColor("_Color2", color);
	}
	
	public void Update(){
	}
	
	/// <summary>
	/// Fades in at 2 alpha per second and out at 1, so going from 0 to 1 takes half a second. The
	/// loop ends on equality because MoveTowards lands exactly on the target.
	/// </summary>
	public IEnumerator AlphaSeek(){
		seeking	 = true;
		while(targetAlpha != currentAlpha){
			var speed	 = 1.0;
			if(currentAlpha < targetAlpha)
				speed	 = 2;
			currentAlpha	 = Mathf.MoveTowards((float)currentAlpha, (float)targetAlpha, (float)(Time.deltaTime*speed	));
			renderer.material.SetFloat("_Alpha", (float)currentAlpha);
			yield return null;
		}
		renderer.material.SetFloat("_Alpha", (float)currentAlpha);
		seeking	 = false;
	}

	public void Activate(){
		targetAlpha	 = 1.0;
		if(!seeking && targetAlpha != currentAlpha)
			StartCoroutine(AlphaSeek());
	}
	
	public void Deactivate(){
		targetAlpha	 = 0;
		if(!seeking && targetAlpha != currentAlpha)
			StartCoroutine(AlphaSeek());
	}
}
