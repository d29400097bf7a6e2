using UnityEngine;

[System.Serializable]
public class Client : MonoBehaviour
{
	
	// Use this for initialization
	public void Start ()
	{
		
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
	}
	
	public void ConnectToServer ()
	{
		// Connects to a server on this machine, port 25111.
		Network.Connect("127.0.0.1", 25111);
	}
	
	public void OnGUI ()
	{
		// Button is laid out every GUI pass; a click connects once.
		if (GUILayout.Button("Connect"))
			ConnectToServer();
	}
}
