using UnityEngine;

/// <summary>
/// Holds no behaviour; the object just carries the component.
/// </summary>
[System.Serializable]
public class ConstraintSteer : MonoBehaviour
{
	
	// Use this for initialization
	public void Start ()
	{
		
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
	}
}
