using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class LevelSelectHud : MonoBehaviour {
	public Texture levelTexture;
	public Texture arrowTexture;
	// Vertical position of stuff.
	public double spacing = 60.0;
	// This position is added to the location to place the actual arrow
	public Vector2 arrowPos= new Vector2(60, 60);
	// This is where on the deblarationistan it is placed
	public Vector2 selectorPos = new Vector2(60, 60);
	public Texture shipIcon;
	
	protected float sw;
	protected float sh;
	// abstract info about selected entity
	public double level; // Current height level of the craft
	public double target = 1.0; //level targeted by autopilot
	// Use this for initialization
	public void Start () {
		sw = Screen.width;
		sh = Screen.height;
	}
	
	// Update is called once per frame
	public void Update () {
		
	}
	
	public void GetShipDetails() {
		
		
		Transform t;
		t = Selector.selected;
		
		
		// With nothing selected, icon, level and target keep their previous values.
		if (t){
			GuiInfo gi = ((GuiInfo)(t.gameObject.GetComponent(typeof(GuiInfo))));
			if (gi){
				shipIcon = gi.iconTexture;
			}	
			// Height is shown in levels of three world units: a y of 6 gives level 2.
			level = t.position.y/3.0;
			
			AutoSteer a = ((AutoSteer)(t.gameObject.GetComponent(typeof(AutoSteer))));
			
			if (a){
				target = a.target.y;
				// The autopilot target height uses the same three-unit scale; without AutoSteer
				// the target equals the current level.
				target /= 3.0;
			}else{
				target = t.position.y/3.0;
			}
		}

		
	}
	
	/// <summary>
	/// Positions a texture relative to the bottom right corner: v is the offset, and y is taken
	/// from the texture's scaled vertical centre.
	/// </summary>
	public Rect BRRect(Texture t, Vector2 v, float s){
		float x = sw - t.width * s - v.x;
		// For a 64 pixel tall texture at scale 1 on a 600 pixel screen with v.y 60, y = 600 - 32 -
		// 60 = 508.
		double y = sh - t.height * 0.5 * s - v.y;
		return new Rect ( x, (float)y, t.width * s, t.height * s );
	}
	
	// Update is called .... Cannot say it enough.
	public void OnGUI() {

		GetShipDetails();
		
		Rect rect = BRRect(levelTexture, selectorPos, 1.0f);
		
		GUI.DrawTexture(rect,
			levelTexture, //Texture
			ScaleMode.StretchToFill, // Scale mode
			true, // alpha
			1.0f // image aspect
			);
		
		Vector2 v2 = arrowPos;
		// Each level moves the arrow spacing pixels up; target 1.0 with spacing 60 lifts it 60
		// pixels.
		v2.y += (float)(target * spacing);
		
		rect = BRRect(arrowTexture, v2, 1.0f);
		
		GUI.DrawTexture(rect,
			arrowTexture, //Texture
			ScaleMode.ScaleToFit, // Scale mode
			true, // alpha
			0.0f // image aspect
			);

		v2 = arrowPos;
		v2.y += (float)(level*spacing);
		
		rect = BRRect(shipIcon, v2, 0.6f);
		// The ship icon sits one arrow width left of the arrow so the two do not overlap.
		rect.x -= arrowTexture.width;
		
		GUI.DrawTexture(rect,
			shipIcon, //Texture
			ScaleMode.ScaleToFit, // Scale mode
			true, // alpha
			0.0f // image aspect
			);

		
	}
	
	
}
