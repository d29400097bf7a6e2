// A plain stand-in for the Unity engine: rigidbodies, colliders, joints and ray casts, with no
// physics engine behind them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Moves by velocity, angular velocity, forces and drag each physics step; no gravity.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public Vector3 inertiaTensor = Vector3.one;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity, isKinematic, freezeRotation;
		Vector3 force, torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		public void MovePosition(Vector3 p) { transform.position = p; }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += force / mass * dt;
				Vector3 local = Quaternion.Inverse(rotation) * torque;
				Vector3 spin = new Vector3(Div(local.x, inertiaTensor.x), Div(local.y, inertiaTensor.y), Div(local.z, inertiaTensor.z));
				if (!freezeRotation) angularVelocity += rotation * spin * dt;
				velocity *= Mathf.Clamp01(1 - drag * dt);
				angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
				position += velocity * dt;
				float w = angularVelocity.magnitude;
				if (w > 0 && !freezeRotation) rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
			}
			force = torque = Vector3.zero;
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }
	public enum RotationDriveMode { XYAndZ, Slerp }

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring, positionDamper, maximumForce;
	}

	public class ConfigurableJoint : Component
	{
		public bool configuredInWorldSpace;
		public RotationDriveMode rotationDriveMode;
		public JointDrive slerpDrive;
		public Quaternion targetRotation = Quaternion.identity;
		public Vector3 targetVelocity;
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Transform transform;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			return false;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction)
		{
			return new RaycastHit[0];
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.Live())
			{
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null) rb.Step(dt);
			}
		}
	}
}
