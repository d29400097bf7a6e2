/*
 * Click selection: the static selected field holds the one selected object shared by every
 * Selector, so selecting an object first deselects the previous one through that object's own
 * Selector. While an object is selected, the f and v keys raise or lower its AutoSteer target
 * altitude in fixed steps.
 */
using UnityEngine;

using Boo.Lang;

public class Selector : MonoBehaviour {
	[System.NonSerialized]
	public static Transform selected;
	[System.NonSerialized]
	protected static Selector selector;
	

	
	public Transform selectionPrefab;
	public Transform selectionEntity;
	
	[System.NonSerialized]
	public static ICallable syncGUI;
	
	protected int targetLevel = 0;
	protected int maxLevel = 4;
	protected double levelDiff = 3;
	
	/// <summary>
	/// Creates the selection marker as a child lying flat, rotated 90 degrees about x, only when
	/// none was assigned.
	/// </summary>
	public void Start () {
		if (selectionEntity == null) {
		selectionEntity = Transform.Instantiate(selectionPrefab, transform.position, Quaternion.identity) as Transform;
		selectionEntity.parent = transform;
		selectionEntity.rotation =  Quaternion.Euler(90, 0, 0);
		}
	}
	
	static public Selector Current {
		get { 
			return selector;
		}
	}	

	public void Update () {
		if (UnityEngine.Input.GetMouseButtonDown(0))
		ClickToSelect();
		
		if (selected == transform) {
			if (UnityEngine.Input.GetKeyDown("f")) UpLevel();
			if (UnityEngine.Input.GetKeyDown("v")) DownLevel();
		}
	}
	
	/// <summary>
	/// targetLevel stays within 0 to 4 and the altitude is level times 3, so level 2 sets y to 6;
	/// an AutoSteer component is required.
	/// </summary>
	public void UpLevel() {
		if (targetLevel < maxLevel) {
			targetLevel += 1;
			var aut = GetComponent(typeof(AutoSteer)) as AutoSteer;
			aut.target.y = (float)(targetLevel * levelDiff);
		}
	}
	
	public void DownLevel() {
		if (targetLevel > 0) {
			targetLevel -= 1;
			var aut = GetComponent(typeof(AutoSteer)) as AutoSteer;
			aut.target.y = (float)(targetLevel * levelDiff);
		}
	}
	
	public void ClickToSelect() {
		var r = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
		var hit = new RaycastHit();
		
		// Each Selector tests only its own collider; clicking the object that is already selected
		// also focuses the camera rig on it.
		if (this.collider.Raycast(r, out hit, 1000)) {
			if (selected == transform)
			VideoMainInterface.Instance.Focus(transform);
			DeselectCurrent();
			selected = transform;
			selectionEntity.active = true;
			selector = this;
			// syncGUI receives the new selection before OnSelect is broadcast to this object and
			// its children.
			syncGUI.Call(new object[] { transform });
			BroadcastMessage("OnSelect");
		}
	}
	
	public void DeselectCurrent () {
		if (selected)
		{
			var sel = selected.GetComponent(typeof(Selector)) as Selector;
			sel.Deselect();
		}
	}
	
	public void Deselect() {
		selectionEntity.active = false;
		selector = null;
		selected = null;
		BroadcastMessage("OnDeselect");
	}
	
	public bool IsSelected () {
		return transform == selected;
	}

}
