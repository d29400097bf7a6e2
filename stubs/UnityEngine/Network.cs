// A plain stand-in for the Unity engine: networking that logs what it is given, answers without
// error and instantiates locally. It opens no connection.
namespace UnityEngine
{
	public static class Network
	{
		public static string incomingPassword = "";

		public static bool HavePublicAddress() { return true; }

		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			Engine.Log("Network.InitializeServer connections=" + connections + " port=" + listenPort + " nat=" + useNat + " password=" + (incomingPassword.Length > 0));
		}

		public static void Connect(string ip, int remotePort) { Connect(ip, remotePort, ""); }

		public static void Connect(string ip, int remotePort, string password)
		{
			Engine.Log("Network.Connect ip=" + ip + " port=" + remotePort + " password=" + (password.Length > 0));
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}
	}
}
