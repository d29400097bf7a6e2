/*
 * Enlarges the object tenfold and each frame aligns it with the main camera's forward and up,
 * keeping it parallel to the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{  
	public void Start()
	{
		transform.localScale = new Vector3(1,1,1) * 10;
	}

    public void Update()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
        Camera.main.transform.rotation * Vector3.up);
    }
}
