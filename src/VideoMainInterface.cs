/*
 * Camera rig that eases toward a target position every frame, steered by the keyboard or locked
 * onto a focused transform. Update reads input: t cycles through the ships under shipRoot, WASD
 * pans relative to the camera's heading and drops focus, h sends a hatch message and p toggles
 * pause. LateUpdate then follows the focus and moves toward the target. Other scripts reach the
 * rig through the static Instance to focus it, change the grid level or place the fire potential
 * marker.
 */
using UnityEngine;
using Boo.Lang;

public class VideoMainInterface : MonoBehaviour {
	public Transform shipRoot;
	public Transform gridRoot;
	public Transform firePotentialPrefab;
	protected Transform firePotentialTransform;
	
	protected Grids grids;
	protected List ships = new List();
	
	protected int targetIndex = 0;
	protected Vector3 targetPosition;
	
	public double lerpSpeed = 0.05;
	public double aswdSpeed = 0.1;
	
	public static VideoMainInterface Instance {
		get {
			return me;
		}
	}
	
	[System.NonSerialized]
	protected static VideoMainInterface me;
	
	protected bool focus = false;
	protected Transform focusTransform;
	
	protected bool paused = false;
	
	public void Awake() {
		me = this;	
	}
	
	protected int levelDiff = 4;
	protected int maxLevels = 5;
	protected int currentLevel = 0;
	
	public void Start () {
		grids = gridRoot.GetComponent(typeof(Grids)) as Grids;
		grids.Activate(currentLevel);
		// SyncTargetPosition uses targetIndex, which is still 0 here, so the rig starts aimed at
		// the first ship.
		foreach (Transform ta in shipRoot) {
			ships.Add(ta);
			SyncTargetPosition();
		}
		firePotentialTransform = Transform.Instantiate(firePotentialPrefab, transform.position, Quaternion.Euler(90, 0, 0)) as Transform;
	}
	
	
	public void SyncTargetPosition() {
		targetPosition = shipRoot.GetChild(targetIndex).position;	
	}
	
	public void Focus(Transform t) {
		print("focus");
		focusTransform = t;
		targetPosition = t.position;
		focus = true;	
	}
	
	public bool GetDefocusKey(string key) {
		var b = Input.GetKey(key);
		if (b) focus = false;
		return b;
	}
	
	/// <summary>
	/// Cycles with wraparound: with 3 ships the index goes 0, 1, 2, 0.
	/// </summary>
	public void TabShip() {
		targetIndex +=1;
		if (targetIndex >= shipRoot.childCount) 
			targetIndex = 0;
		SyncTargetPosition();
	}

	public void Update () {
		if (Input.GetKeyDown("t"))
			TabShip();
		
		// Keeps only the camera's yaw, so WASD moves across the horizontal plane in the direction
		// the camera faces.
		var rot = Camera.main.transform.rotation;
		var euler = rot.eulerAngles;
		euler.x = 0;
		euler.z = 0;
		rot = Quaternion.Euler(euler);
		transform.rotation = rot;
		
		
		// Each held key moves the target 0.1 units per frame, not scaled by time.
		if (GetDefocusKey("w")) targetPosition += transform.forward * (float)aswdSpeed;
		if (GetDefocusKey("s")) targetPosition -= transform.forward * (float)aswdSpeed;
		if (GetDefocusKey("a")) targetPosition -= transform.right * (float)aswdSpeed;
		if (GetDefocusKey("d")) targetPosition += transform.right * (float)aswdSpeed;
		
		
		if (Input.GetKeyDown("h")) {
			shipRoot.GetChild(targetIndex).BroadcastMessage("HatchTogPG");
		}
		if (Input.GetKeyDown("p")) PauseToggle();
		
	}
	
	public void LateUpdate () {
		// Runs after every Update, so the focused object's new position is used, and a destroyed
		// focus leaves the last target in place. Each frame closes 5% of the remaining gap: from
		// 10 units away the rig moves 0.5.
		if (focus) if (focusTransform) targetPosition = focusTransform.position;
		transform.position = Vector3.Lerp(transform.position, targetPosition, (float)lerpSpeed);
	}
	
	public void PauseToggle () {
		paused = !paused;
		// A time scale of 0 stops everything driven by scaled deltaTime, including PlasmaCannon
		// beams and cooldowns.
		if (paused) Time.timeScale = 0;
		else Time.timeScale = 1;
	}
	
	public void UpLevel() {
		// The level changes first and is clamped back if it overflows, which keeps it within 0 to
		// 4.
		currentLevel += 1;
		if (currentLevel < maxLevels) {
			targetPosition.y = Grids.Instance.GetLevel(currentLevel);
			ActivateGrid();
		} else currentLevel = maxLevels-1;
	}
	
	public void DownLevel() {
		currentLevel -=1;
		if (currentLevel >= 0) {
			targetPosition.y = Grids.Instance.GetLevel(currentLevel);
			ActivateGrid();
		} else currentLevel = 0;
	}
	
	public Plane GetPlane() {
		return new Plane(Vector3.up, Vector3.zero);
	}
	
	public void ActivateGrid() {
		grids.Activate(currentLevel);
	}
	
	public void ActivateFirePotential(Vector3 p, bool activate) {
		if (activate) {
			firePotentialTransform.active = true;
			firePotentialTransform.position = p;
		} else
			firePotentialTransform.active = false;
	}
	
	public void SetFirePotentialMode(PathMode mode) {
		var fp = firePotentialTransform.GetComponent(typeof(FirePotential)) as FirePotential;
		fp.SetMode(mode);
	}
	
	public void FollowMissile() {
		var c = Missiles.Instance.transform.childCount;
		if (c > 0) {
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to c-1.
			var m = Random.Range(0, c);
			var t = Missiles.Instance.transform.GetChild(m);
			Focus(t);
		}
	}
}
