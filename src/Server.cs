/*
 * Shows a GUI for starting a networked server or connecting to one, using editable IP, port and
 * password fields. It also spawns ships over the network under the shared ships object.
 */
using UnityEngine;
using System;

[Serializable()]
public class Server : MonoBehaviour {
	
	protected GameObject ships;
	protected string serverIP;
	protected string port;
	protected string password;
	public Transform shipPrefab;

	public Server() {
		// Set some literal defaults for testing purposes.
		serverIP = "127.0.0.1";
		port     = "25111";
		password = "PASSWORD_PLACEHOLDER";
	}

	public void Start()  {
		ships = GameObject.Find("Ships");
		return;
	}
 	public void Update() {
		return;
	}

	public void LaunchServer() {
		Network.incomingPassword = password;
		//start server on port
		
		bool useNAT = !Network.HavePublicAddress();
		// Accepts up to 32 connections and uses NAT punchthrough only when this machine has no
		// public address; int.Parse throws if the port field is not a number.
		Network.InitializeServer(32, int.Parse(port), useNAT);
	}
	public void ConnectToServer() {
		Network.Connect(serverIP, int.Parse(port), password);
	}
	public void OnGUI() {
		if( GUILayout.Button( "Start Server" ) ){
			LaunchServer();
		}
		if( GUILayout.Button( "Connect" ) ){
			ConnectToServer();
		}
		// The fields window is drawn on every OnGUI pass. CreateServerFields writes edits back
		// into the fields the buttons use, each limited to 25 characters.
		GUILayout.Window(0, new Rect(90, 270, 220, 180), CreateServerFields, "My Window");
		return;
	}
	public void CreateServerFields(int windowId)
    {
        GUILayout.Label("Server IP");
		serverIP = GUILayout.TextField(serverIP, 25);
 
        GUILayout.Label("Port");
        port = GUILayout.TextField(port, 25);
 
        GUILayout.Label("Password");
        password = GUILayout.PasswordField(password, '*', 25);
    }

	public void CreateShip(Vector3 p) {
		Transform ship = (Transform)Network.Instantiate(shipPrefab, p, Quaternion.identity, 0);
		ship.transform.parent = TheIndex.ships.transform;		
	}
}
