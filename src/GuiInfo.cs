using UnityEngine;

using System;


[Serializable]
public class GuiInfo : MonoBehaviour {

    public double radius;
    public Texture iconTexture;

	// Use this for initialization

    public GuiInfo(){radius = 10.0;}
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
	}
}
