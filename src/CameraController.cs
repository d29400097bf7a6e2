/*
 * Moves and rotates the camera over the y=0 floor plane from the keyboard, the scroll wheel and
 * the screen edges. Rotations pivot about a floor point found by casting a screen ray onto that
 * plane. Each rotation adds to an accumulated angle, which AxisMove uses to turn movement into the
 * camera's yaw. Zoom moves the camera along Y by a step scaled with height, then aims it at the
 * floor point that was at the centre of the screen.
 */
using UnityEngine;

[System.Serializable]
public class CameraController : MonoBehaviour
{
	protected Plane plane;
	protected double angle;
	
	// controls
	public float maxZoom;
	
	public CameraController ()
	{
		plane = new Plane(new Vector3(0,1,0), new Vector3(0,0,0));
		maxZoom = 20;
	}
	
	public Vector3 MidScreen () {
		return new Vector3(Camera.main.pixelWidth * 0.5f, Camera.main.pixelHeight * 0.5f, 0);
	}
	
	public Vector3 BottomMidScreen () {
		// Y is negative, so this point lies below the screen; RayPlane projects it onto the floor
		// to serve as the pivot for edge rotation.
		return new Vector3(Camera.main.pixelWidth * 0.5f, Camera.main.pixelHeight * (-0.5f), 0);
	}
	
	// Use this for initialization
	public void Start ()
	{
		
	}
	
	// Cast a ray so that it intersects the floor plane
	public Vector3 RayPlane (object v){
		Ray ray = Camera.main.ScreenPointToRay((Vector3)v);
		float pt;
		plane.Raycast(ray, out pt);
		return ray.GetPoint(pt);
	}
	
	
	public void CursorRotate (float a){
		angle += a;
		Transform c = transform.FindChild("Cursor");
		Vector3 point = c.position;
		transform.RotateAround(point, new Vector3(0,1,0), a);
	}	
	
	public void EdgeRotate (float a){
		angle += a;
		transform.RotateAround(RayPlane(BottomMidScreen()), new Vector3(0,1,0), a);
	}
	
	public void AxisMove (Vector3 diff){
		// Movement is rotated by the accumulated yaw so the keys follow the view; after a 90°
		// turn, (0,0,1) becomes (1,0,0).
		Vector3 T = Quaternion.Euler(0,(float)angle,0) * diff;
		transform.position = transform.position + T;
	}
	
	public void Zoom (float d){
		Vector3 point = RayPlane(MidScreen());
		
		// Retain difference between RBY ratio at a value of 1 but unknown sign (2/1 = 1/0.5 vs 1/2 = -1/0.5 )
		float ratio = transform.position.y * 0.01f;
		bool backwards = ratio < 0;
		
		// limit value to one (changes unknown sign)
		ratio = Mathf.Max(Mathf.Abs(ratio), 1);
		bool scrollDownwards = d < 0;
		
		// The step is height/100, at least 1, so at y=500 a d of 1 moves 5 units. Above a height
		// of 2000 with maxZoom 20, a move further away from the plane is cancelled.
		if (ratio > maxZoom && scrollDownwards == backwards)
			ratio = 0;
		
		d = d * ratio;
		
		AxisMove(new Vector3 (0,d,0));
		transform.LookAt(point);
	}
	
	public void CentreRotate (float a){
		angle += a;
		transform.RotateAround(RayPlane(MidScreen()), new Vector3(0,1,0), a);
	}
	
	// Update is called once per frame
	public void Update ()
	{	
		// Scrolling down zooms out, because a positive d raises the camera. Holding Shift switches
		// w/s/a/d from panning to zooming and rotating.
		if (Input.GetAxis("Mouse ScrollWheel") < 0)
			Zoom(1);
		if (Input.GetAxis("Mouse ScrollWheel") > 0)
			Zoom(-1);
		
		if (Input.GetKey(KeyCode.LeftShift)){
			if (Input.GetKey("s")) Zoom(1);
			if (Input.GetKey("w")) Zoom(-1);
			if (Input.GetKey("a")) 
				CentreRotate(0.5f);
			if (Input.GetKey("d")) 
				CentreRotate(-0.5f);			
		}
		else {
			if (Input.GetKey("a")) 
				AxisMove(new Vector3 (-1, 0, 0));
			if (Input.GetKey("d")) 
				AxisMove(new Vector3 (1, 0, 0));
			if (Input.GetKey("w")) 
				AxisMove(new Vector3 (0, 0, 1));
			if (Input.GetKey("s")) 
				AxisMove(new Vector3 (0, 0, -1));
			
			if (Input.GetKey("q")) 
				CentreRotate (0.5f);
			if (Input.GetKey("e")) 
				CentreRotate (-0.5f);
			if (Input.GetKey("v"))
				Application.CaptureScreenshot("Screenshot.png");
			
		}
	}
	
	/// <summary>
	/// Update does not call this. It rotates the view when the mouse is within 5 pixels of the left
	/// or right edge.
	/// </summary>
	public void MouseCursorRotate (){
		float mx = Input.mousePosition.x;
		if (mx < 5 && mx >= 0)
			EdgeRotate(-1.5f);
		if (mx > Camera.main.pixelWidth - 5 && mx <= Camera.main.pixelWidth)
			EdgeRotate(1.5f);
	}
}
