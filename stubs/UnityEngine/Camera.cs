// A plain stand-in for the Unity engine: the camera, a 60 degree perspective over the whole screen.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, this stub sizes pixelWidth and pixelHeight to the whole screen and ignores any
	/// viewport rectangle.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Fixed here, unlike Unity's fieldOfView, which is a settable property that starts at 60.
		/// </summary>
		const float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float Focal { get { return Screen.height * 0.5f / Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 local = new Vector3(p.x - Screen.width * 0.5f, p.y - Screen.height * 0.5f, Focal);
			return new Ray(transform.position, transform.rotation * local);
		}

		internal Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float k = local.z == 0 ? 0 : Focal / local.z;
			return new Vector3(local.x * k + Screen.width * 0.5f, local.y * k + Screen.height * 0.5f, local.z);
		}
	}
}
