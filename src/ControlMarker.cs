using UnityEngine;

[System.Serializable]
public class ControlMarker : MonoBehaviour
{	
	protected GameObject ship;
	
	public ControlMarker ()
	{}
	
	// Use this for initialization
	public void Start ()
	{
	
	}
	
	// Update is called once per frame
	public void Update ()
	{
	
	}
	
	public void SetShip (object _ship){
		ship = (GameObject)_ship;
	}
	
	/// <summary>
	/// Moving the marker asks the owning ship to rebuild its path; SetShip must be called first.
	/// </summary>
	public void SetPosition (Vector3 p){
		transform.position = p;
		ship.SendMessage("RedoPath");
	}
}
