using UnityEngine;

[System.Serializable]
public class Damageable : MonoBehaviour {
	
	protected VidDamage master;
	// Use this for initialization
	public void Start () {
	

	}
	
	// Update is called once per frame
	public void Update () {
	}
	
	
	public void SetMaster(VidDamage vd){
		master = vd;
	}
	
	/// <summary>
	/// Requires SetMaster to have been called first; master is otherwise unset.
	/// </summary>
	public void Deal(float d){
		master.ApplyDamage(d);
	}
	
}
