/*
 * Keeps one shared count of GUI elements that currently hold the mouse, and runs registered Boo
 * callables when that count starts and when it ends. Widgets call AddBusy when the pointer enters
 * them and DecBusy when it leaves.
 */
using UnityEngine;

[System.Serializable]
public class GUIMaster {
	
	[System.NonSerialized]
	protected static GUIMaster me;
	
	protected Boo.Lang.List busyRegister;
	protected Boo.Lang.List bailRegister;

	
	protected int busy;
	
	public GUIMaster() {
		busyRegister = new Boo.Lang.List();
		bailRegister = new Boo.Lang.List();
	}
	
	/// <summary>
	/// Creates the shared instance on first use, so every caller works with the same counter and
	/// callback lists.
	/// </summary>
	public static GUIMaster Instance {
		get {
			if (me == null)
				me = new GUIMaster();
			return me;
		}
	}
	
	public bool IsBusy(){
		return busy > 0;
	}
	
	
	/// <summary>
	/// Busy callbacks run only on the step from 0 to 1, before the count rises, so nested AddBusy
	/// calls do not repeat them.
	/// </summary>
	public void AddBusy(){
		if (busy == 0){
			Boo.Lang.ICallable cb2;
			 
			foreach (object o in busyRegister){
				object cbo = o;
				// Items that are not already ICallable are converted through the Boo runtime
				// before they are called.
				if (!(cbo is Boo.Lang.ICallable))
					cbo = Boo.Lang.Runtime.RuntimeServices.Coerce(cbo, typeof(Boo.Lang.ICallable));
				cb2 = (Boo.Lang.ICallable)cbo;
				// Big ol function call here
				cb2.Call(new object[0]);
			}
		}
		busy++;
	}
	
	public void DecBusy(){
		busy--;
		if (busy == 0)
			Bail();
	}
	
	/// <summary>
	/// Forces the count to zero even if other callers still hold it, then runs every bail callback
	/// in registration order.
	/// </summary>
	public void Bail(){
		busy = 0;
		Boo.Lang.ICallable cb2;
		
		foreach (object o in bailRegister){
			object cbo = o;
			if (!(cbo is Boo.Lang.ICallable))
				cbo = Boo.Lang.Runtime.RuntimeServices.Coerce(cbo, typeof(Boo.Lang.ICallable));
			cb2 = (Boo.Lang.ICallable)cbo;
			// Big ol function call here
			cb2.Call(new object[0]);
		}
	}
	
	public void RegisterOnBusy(Boo.Lang.ICallable c){
		busyRegister.Add(c);
	}
	
	public void RegisterOnBail(Boo.Lang.ICallable c){
		bailRegister.Add(c);
	}
	
	public void Reset(){
		busy = 0;
		busyRegister = new Boo.Lang.List();
		bailRegister = new Boo.Lang.List();
	}
	
}
