/*
 * Draws a row of cycling action buttons along the bottom left and an options button at the top
 * right, each described by an IconEntry. Update turns the mouse position into GUI coordinates, and
 * on a click it calls Tap. Tap relies on the hot button that the last OnGUI recorded. It either
 * opens the options menu, or it moves that button to its next state and runs the role for that
 * state. SyncButtons is installed on Selector in Awake and reloads button states from the selected
 * object's OrderInterpreter. Hovering over any button holds GUIMaster busy.
 */
using UnityEngine;
using System;

/// <summary>
/// The icons and roles arrays are both indexed by the button's current state, so icons needs at
/// least as many entries as roles. The spacer value is cast to int and used as an index into
/// MainArtifacts.spacers.
/// </summary>
[System.Serializable]
public class IconEntry  {
	public Texture[] icons;
	public IconFunction[] roles;
	public Vector2 position = new Vector2();
	public Spacer spacer = new Spacer();
	public string text;
	public SyncState sync = new SyncState();
	
}

[System.Serializable]
public class MainArtifacts : MonoBehaviour {
	
	
	// Interface elements
	/*
	 * This is the icons for each action
	 * can add, remove, and rearrange entries here.
	 */
	public IconEntry[] icons;
	
	// used in defining the actions of the buttons
	public int[] states;
	// These are spacers, indexed by each entry's spacer setting.
	// This is where custom spacers would be added.
	public double[] spacers = new double[] {0.0, 48.0, 65.0};
	
	
	
	
	/// <summary>
	/// Screen size is read once in Start, so a later resize is not picked up.
	/// </summary>
	protected double sw;
	protected double sh;
	// Displays when mouse over
	public Rect labelRect;
	
	//**********options****************
	public Texture optionsIcon;
	//location of options button from top right corner
	public Vector2 optionsPosition;
	public Texture highlight;
	
	/// <summary>
	/// Mouse position with y measured from the top. It is written in Update and read by the hit
	/// tests in OnGUI.
	/// </summary>
	protected Vector2 mp = Vector2.zero;
	
	/// <summary>
	/// Hover state from the previous OnGUI. It makes GUIMaster receive one AddBusy on entry and one
	/// DecBusy on exit, not one call per frame.
	/// </summary>
	protected bool lastFrameHot;
	protected bool buttonIsHot;
	/// <summary>
	/// Index of the hovered button. The value -1 stands for the options button.
	/// </summary>
	protected int hotIndex;
	
	public void Awake(){
		// Lets a change of selection reset the button states through SyncButtons.
		Selector.syncGUI = new CallableAction<Transform>(SyncButtons);
	}
	
	// Use this for initialization
	public void Start () {
		
		
		// Makes one state per entry, and every button starts at state 0.
		states = new int[icons.Length];
		
		for (int i = 0; i < states.Length; i++)
			states[i] = 0;
		
		sw = Screen.width;
		sh = Screen.height;
		
		OptionsMenu o = ((OptionsMenu)(GetComponent(typeof(OptionsMenu))));
		
		o.Init();
	}
	
	// Update is called once per frame
	public void Update () {
		
		
		mp = Input.mousePosition;
		// Input.mousePosition counts y from the bottom, but GUI rects count from the top. For
		// example, with sh = 600 a mouse y of 100 becomes 500.
		mp.y = (float) sh - mp.y;
		
		
		
		
		// Tap acts on the buttonIsHot and hotIndex values left by the most recent OnGUI.
		if (Input.GetMouseButtonDown(0)){
			Tap();			
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OptionsMenu o = ((OptionsMenu)(GetComponent(typeof(OptionsMenu))));
			o.enabled = true;
		}
	}
	
	// Update is called .... Cannot say it enough.
	public void OnGUI() {
		
		int i = 0;
		double x = 0.0;
		
		buttonIsHot = false;
		hotIndex = 0;
		
		// Buttons are laid out left to right from a running x, so position.x has no effect here.
		for (; i < icons.Length; i++) {
			int action = states[i];
			Texture t = icons[i].icons[action];
			
			
			
			Vector2 v = icons[i].position;
			IconFunction act = icons[i].roles[action];
			
			// position.y is measured up from the bottom edge. For example, with sh = 600, v.y = 10
			// and a 64-pixel icon, the top is at 526.
			Rect rect = new Rect (
				(float)x, // X, left most
				(float)sh - (float)v.y - t.height, // Y, Top Most
				(float)t.width, // Width
				(float)t.height // Height
			);
			
			GUI.DrawTexture(rect,
				t, //Texture
				ScaleMode.StretchToFill, // Scale mode
				true, // alpha
				1.0f // image aspect
				);
			
			// When button rects overlap, the last one drawn that contains the mouse sets hotIndex.
			if (rect.Contains(mp)){
				GUI.DrawTexture(rect, 
					highlight, 
					ScaleMode.StretchToFill, 
					true, 
					1.0f);
				buttonIsHot = true;
				hotIndex = i;
			}
			
			// For example, a spacer value of 2 moves the next button 65 pixels to the right.
			x += spacers[(int)icons[i].spacer];
		}
		
		if (buttonIsHot){
			Rect r = labelRect;
			// labelRect.y is given from the bottom of the screen and is flipped in the same way as
			// the mouse position.
			r.y = (float) sh - r.y;
			GUI.Label(r, icons[hotIndex].text);
		}
		
		// There's gotta be a better wayyyy
		Rect optionsRect = new Rect (
			 (float)sw - (float)optionsPosition.x - optionsIcon.width,
			 optionsPosition.y,
			optionsIcon.width,
			optionsIcon.height
		);
		// The options rect is placed from the top-right corner, at x = sw - optionsPosition.x -
		// width.
		if (optionsRect.Contains(mp)){
			GUI.DrawTexture(optionsRect, 
					highlight, 
					ScaleMode.StretchToFill, 
					true, 
					1.0f);
			buttonIsHot = true;
			hotIndex = -1;
		}
		
			// The options icon is drawn over its highlight, while action buttons draw the
			// highlight over their icon.
			GUI.DrawTexture(optionsRect,
				optionsIcon, //Texture
				ScaleMode.StretchToFill, // Scale mode
				true, // alpha
				1.0f // image aspect
				);
		
		// Edge detection: GUIMaster is told only when hover starts or stops.
		if (buttonIsHot){
			if (!lastFrameHot)
				GUIMaster.Instance.AddBusy();
		}else{
			if (lastFrameHot)
				GUIMaster.Instance.DecBusy();
		}
		lastFrameHot = buttonIsHot;
	}
	
	/// <summary>
	/// Wraps the state on the number of roles. For example, with 3 roles, state 2 goes back to 0.
	/// </summary>
	public void RotateButton(int index){
		/////////////////
		// Increment state for this index
		int l = (icons[index].roles.Length);
		int state = states[index];
		state++;
		if (state == l)
			state = 0;
		states[index] = state;
		
	}
	
	public void OptionsTap(){
		print("Create Options menu");
		OptionsMenu o = ((OptionsMenu)(GetComponent(typeof(OptionsMenu))));
		
		o.Activate();
		
	}
	
	public void Tap(){
		// Is the mouse hot?
		if (!buttonIsHot)
			return;
		
		if (hotIndex == -1){
			OptionsTap();
			return;
		}
		TapFunction();
		
		
	}
	
	
	/// <summary>
	/// The state advances first, so the role that runs is the one the button shows after the tap.
	/// Pause and Play both toggle pause.
	/// </summary>
	public void TapFunction() {
		RotateButton(hotIndex);
		IconFunction role = icons[hotIndex].roles[states[hotIndex]];
		
		if (role == IconFunction.UpLevel)
			Selector.Current.UpLevel();
		if (role == IconFunction.DownLevel)
			Selector.Current.DownLevel();
		if (role == IconFunction.ClearTargets)
			TargetList.Selected.ClearTargets();
		
		if (role == IconFunction.TabShip)
			VideoMainInterface.Instance.TabShip();
		
		if (role == IconFunction.FlakHeadMissiles)
			TargetList.Selected.missileType = WeaponTypes.FlakHeadMissile;
		if (role == IconFunction.LaserHeadMissiles)
			TargetList.Selected.missileType = WeaponTypes.LaserHeadMissile;
		if (role == IconFunction.WarHeadMissiles)
			TargetList.Selected.missileType = WeaponTypes.WarHeadMissile;
		if (role == IconFunction.MissileFollow)
			VideoMainInterface.Instance.FollowMissile();
		
		
		if (role == IconFunction.FireMissile)
			TargetList.SelectedFire(TargetList.Selected.missileType);
		
		if (role == IconFunction.FirePlasma)
			TargetList.SelectedFire(WeaponTypes.Plasma);
		
		
		if (role == IconFunction.EwarSize1)
			EwarDisk.SetDiskSize(0);
		if (role == IconFunction.EwarSize2)
			EwarDisk.SetDiskSize(1);
		if (role == IconFunction.EwarSize3)
			EwarDisk.SetDiskSize(2);
		if (role == IconFunction.EwarOff)
			EwarDisk.EWarOff();
		if (role == IconFunction.HideEwar)
			EwarDisk.BigHide(false);
		if (role == IconFunction.ShowEwar)
			EwarDisk.BigHide(true);
		
		
		if (role == IconFunction.Pause)
			VideoMainInterface.Instance.PauseToggle();
		if (role == IconFunction.Play)
			VideoMainInterface.Instance.PauseToggle();
		
	}
	
	public void SyncButtons(Transform t){
		
		OrderInterpreter o = ((OrderInterpreter)(t.GetComponent(typeof(OrderInterpreter))));
		
		// An object without an OrderInterpreter leaves every button unchanged.
		if (o == null)
			return;
		
		
		int len = icons.Length;
		int ci;
		
		for (ci = 0; ci < len; ci++){
			SyncState ss = icons[ci].sync;
			if (ss == SyncState.EWarSize) {
				states[ci] = o.GetEWarSizeIndex();
			}
			// Visible maps to state 0 and hidden maps to state 1.
			if (ss == SyncState.EWarHidden){
				if (o.GetEWarVisible())
					states[ci] = 0;
				else
					states[ci] = 1;
			}
			if (ss == SyncState.MissileType){
				WeaponTypes wt = o.GetMissileType();
				// Any missile type other than laser-head or flak-head maps to the warhead role.
				IconFunction iconFunct = IconFunction.WarHeadMissiles;
				if ( wt == WeaponTypes.LaserHeadMissile)
					iconFunct = IconFunction.LaserHeadMissiles;
				if ( wt == WeaponTypes.FlakHeadMissile)
					iconFunct = IconFunction.FlakHeadMissiles;
				
				// pos always equals k. If the role is not in roles, the state is left as it was.
				int pos = 0;
				int k;
				IconFunction[] fn = icons[ci].roles;
				for (k = 0; k < fn.Length; k++){
					if (fn[k] == iconFunct){
						states[ci] = pos;
						break;
					}
					pos++;
				}
				
			}
		}
	}
	
}
