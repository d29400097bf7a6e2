/*
 * Shows a column of ship icons. Clicking one spawns that ship prefab under the cursor on the y = 0
 * plane, wraps it in a delivery box and freezes its physics. While the box touches something or
 * the mouse is held, the ship follows the cursor, and the period and comma keys rotate it. Once
 * the box is free and the button is released, physics comes back on, the box is destroyed and
 * GUIMaster.Bail ends the busy hold that hovering started.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class NewShipHud : MonoBehaviour {


	public Vector2 pos;
	public float spacer;
	public Texture[] shipIcons;
	public Transform[] shipPrefabs;
	
	/// <summary>
	/// Hover result from the last OnGUI, which Update uses to start a placement.
	/// </summary>
	protected bool overShip;
	protected int shipIndex;
	protected Vector2 mp = Vector2.zero;
	
	protected bool lastOverShip;
	
	
	///////////////////// Actual ship craziness ///////////////////////////////
	/**/ protected Transform ns;
	/**/ protected Transform deliveryBox;
	/**/ public Transform deliveryBoxPrefab;
	/**/ protected bool inPlacement;
	/**/ public Transform shipRoot;
	///////////////////////////////////////////////////////////////////////////


	
	/**/ protected Vector2 lastMousePos;
	// Use this for initialization
	public void Start () {
		
	}
	
	// Update is called once per frame
	public void Update () {
		
		
		// Track mouse potisiton here.
		mp = Input.mousePosition;
		// Flips y to GUI coordinates, with the origin at the top, so the result matches the icon
		// rects.
		mp.y = Screen.height - mp.y;
		
		
		// A new ship can start only when no placement is already in progress.
		if (!inPlacement && overShip && Input.GetMouseButtonDown(0))
			ShipPlacement();
		
		
		InPlacement();
		
		lastMousePos = Input.mousePosition;
	}
	
	// Update is called .... Cannot say it enough.
	public void OnGUI() {
		
		
		float y = pos.y;
		float x = pos.x;
		
		overShip = false;
		
		int i = 0;
		
		foreach (Texture t in shipIcons) {
			
			x = pos.x;
			
			
			Rect rect = new Rect (
				x, // X, left most
				y, // Y, Top Most
				t.width, // Width
				t.height // Height
			);
			
			GUI.DrawTexture(rect,
				t, //Texture
				ScaleMode.StretchToFill, // Scale mode
				true, // alpha
				1.0f // image aspect
				);
			if (rect.Contains(mp)){
				overShip = true;
				shipIndex = i;
			}
			
			// For example, 64-pixel icons with a spacer of 10 are placed 74 pixels apart.
			y += spacer + t.height;
			
			i++;
		}	
		
		if (overShip){
			if (!lastOverShip)
				GUIMaster.Instance.AddBusy();
		}else{
			// During placement the busy hold is kept; Bail in InPlacement releases it later.
			if (!inPlacement && lastOverShip)
				GUIMaster.Instance.DecBusy();
		}
		lastOverShip = overShip;
	}
	
	
	/// <summary>
	/// Projects the mouse ray onto the horizontal plane through the origin and returns the point
	/// where they meet.
	/// </summary>
	public Vector3 PlanePosition(){
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Plane p = new Plane(Vector3.up, Vector3.zero);
		
		float enter = 0.0f;
		
		p.Raycast (ray, out enter);
        
		//Get the point that is clicked
		Vector3 hitPoint = ray.GetPoint (enter);
		
		return hitPoint;
	}
	
	/// <summary>
	/// Turns steering, colliders and physics on or off for the ship and every child Shield. When it
	/// turns them on, velocities are zeroed so the ship starts at rest.
	/// </summary>
	public void ActivateShieldArray(bool b){
		
		AutoSteer ass = ((AutoSteer)(ns.GetComponent(typeof(AutoSteer))));
		ass.enabled = b;
		foreach (Shield s in ns.GetComponentsInChildren(typeof(Shield))){
			s.transform.collider.enabled = b;
			s.transform.rigidbody.isKinematic = !b;
			if (b){
				s.transform.rigidbody.velocity = Vector3.zero;
				s.transform.rigidbody.angularVelocity = Vector3.zero;
			}
		}
		
		
		
		ns.collider.enabled = b;
		ns.rigidbody.isKinematic = !b;
		if (b){
			ns.rigidbody.velocity = Vector3.zero;
			ns.rigidbody.angularVelocity = Vector3.zero;
		}
	
		
	}
	
	public void ShipPlacement(){
		
		ns = (Transform)Instantiate(
			shipPrefabs[shipIndex], 
			PlanePosition(),
			Quaternion.identity
			);
		// The new ship is placed under shipRoot in the hierarchy.
		ns.parent = shipRoot;
		BoxIt();
		
		ActivateShieldArray(false);
		
		inPlacement = true;
	}
	
	public void BoxIt(){
		deliveryBox = (Transform)Instantiate(
			deliveryBoxPrefab, 
			ns.position,
			ns.rotation
			);
		
		// The box is sized from the ship's collider bounds plus a margin. For example, a ship of
		// 4x2x6 gets a box of 5x4x7.
		Bounds b  = ns.collider.bounds;
		
		
		(((DeliveryBox)(deliveryBox.GetComponent(typeof(DeliveryBox))))).SetBounds(b.size + new Vector3(1.0f, 2.0f, 1.0f));
	}
	
	public void InPlacement(){
		
		
		if (inPlacement){
			DeliveryBox dscr = ((DeliveryBox)(deliveryBox.GetComponent(typeof(DeliveryBox))));
			// Placement continues while either condition holds, and ends on the first frame when
			// both are false.
			if (  dscr.IsTouchingSomething() ||Input.GetMouseButton(0)){
				if (Input.GetKey(KeyCode.Period))
					deliveryBox.Rotate(0.0f, 1f, 0.0f);
				if (Input.GetKey(KeyCode.Comma))
					deliveryBox.Rotate(0.0f, -1f, 0.0f);
				
				ns.position = PlanePosition();
				ns.rotation = deliveryBox.rotation;
				
				// The box moves through its rigidbody, while the ship's transform is set directly.
				dscr.rigidbody.MovePosition(PlanePosition());
				
			}else{/////////// Finallilly!!!!! /////////////
				// This order matters: physics is restored before the box is destroyed and the GUI
				// hold is released.
				ActivateShieldArray(true);
				Destroy(dscr.gameObject);
				inPlacement = false;
				GUIMaster.Instance.Bail();
			}
		}
	}
	
}
