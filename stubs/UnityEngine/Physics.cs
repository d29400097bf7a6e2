// A plain stand-in for the Unity engine: rigidbodies, colliders, joints and ray casts, with no
// physics engine behind them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Moves by velocity, angular velocity, forces and drag each physics step; no gravity.</summary>
	public class Rigidbody : Component, IDescribed
	{
		string IDescribed.Describe() { return isKinematic ? "kinematic" : velocity == Vector3.zero ? null : "v" + velocity; }

		public Vector3 velocity, angularVelocity;
		public Vector3 inertiaTensor = Vector3.one;
		public float mass = 1, drag, angularDrag = 0.05f;
		/// <summary>
		/// useGravity starts false in this stub, where Unity's starts true, and Step never reads
		/// it.
		/// </summary>
		public bool useGravity, isKinematic, freezeRotation;
		Vector3 force, torque;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddTorque(Vector3 t) { torque += t; }
		/// <summary>
		/// Sets the position at once in this stub; Unity applies MovePosition at the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += force / mass * dt;
				Vector3 local = Quaternion.Inverse(rotation) * torque;
				Vector3 spin = new Vector3(Div(local.x, inertiaTensor.x), Div(local.y, inertiaTensor.y), Div(local.z, inertiaTensor.z));
				if (!freezeRotation) angularVelocity += rotation * spin * dt;
				ConfigurableJoint joint = GetComponent<ConfigurableJoint>();
				if (joint != null && joint.rotationDriveMode == RotationDriveMode.Slerp) angularVelocity = joint.Drive(this, dt);
				if (joint != null && joint.zDrive.mode != JointDriveMode.None) velocity = joint.DriveVelocity(this, dt);
				velocity *= Mathf.Clamp01(1 - drag * dt);
				angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
				transform.position += velocity * dt;
				float w = angularVelocity.magnitude;
				if (w > 0 && !freezeRotation) rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
			}
			force = torque = Vector3.zero;
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
	}

	public class Collider : Component, IDescribed
	{
		string IDescribed.Describe() { return enabled ? null : "collider off"; }

		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The world box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		/// <summary>Where the ray first meets this collider within maxDistance.</summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Cast(ray, 0, maxDistance, out hit); }

		internal virtual bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		internal bool Hit(Ray ray, float distance, Vector3 normal, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = this };
			return distance >= 0 && distance <= maxDistance;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f, s = transform.lossyScale;
				e = new Vector3(Mathf.Abs(e.x * s.x), Mathf.Abs(e.y * s.y), Mathf.Abs(e.z * s.z));
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 ext = new Vector3(
					Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(transform.position, ext * 2);
			}
		}

		/// <summary>Slab test in the box's own axes; radius grows the box for sphere casts.</summary>
		internal override bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 s = transform.lossyScale;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.position);
			Vector3 d = inv * ray.direction;
			Vector3 half = new Vector3(Mathf.Abs(size.x * s.x) * 0.5f + radius, Mathf.Abs(size.y * s.y) * 0.5f + radius, Mathf.Abs(size.z * s.z) * 0.5f + radius);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (Mathf.Abs(o[i]) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			// A ray that starts inside the collider does not hit it, as in the engine.
			if (tmax < 0 || (tmin < 0 && radius == 0)) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0 ? -1 : 1;
			return Hit(ray, Mathf.Max(tmin, 0), transform.rotation * n, maxDistance, out hit);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * WorldRadius * 2); } }

		internal override bool Cast(Ray ray, float castRadius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = transform.position;
			float r = WorldRadius + castRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (q <= 0 && castRadius == 0) return false;
			if (t < 0) t = q <= 0 ? 0 : -b + Mathf.Sqrt(disc);
			if (t < 0) return false;
			return Hit(ray, t, (ray.GetPoint(t) - c).normalized, maxDistance, out hit);
		}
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
		public JointDrive slerpDrive, zDrive;
		public Quaternion targetRotation = Quaternion.identity;
		public Vector3 targetVelocity;

		/// <summary>The slerp drive: a damped spring turns the body toward the inverse of targetRotation,
		/// its torque capped by maximumForce. Returns the new angular velocity.</summary>
		internal Vector3 Drive(Rigidbody body, float dt)
		{
			Quaternion delta = Quaternion.Inverse(targetRotation) * Quaternion.Inverse(body.rotation);
			if (delta.w < 0) delta = new Quaternion(-delta.x, -delta.y, -delta.z, -delta.w);
			Vector3 axis = new Vector3(delta.x, delta.y, delta.z);
			float angle = 2 * Mathf.Acos(Mathf.Clamp(delta.w, -1, 1));
			Vector3 spring = axis.sqrMagnitude < 1e-12f ? Vector3.zero : axis.normalized * angle * slerpDrive.positionSpring;
			Vector3 t = body.inertiaTensor;
			float inertia = Mathf.Max(t.x, Mathf.Max(t.y, t.z));
			// Damping is taken implicitly, so a stiff drive on a light body stays stable.
			Vector3 w = (body.angularVelocity + spring / inertia * dt) / (1 + slerpDrive.positionDamper / inertia * dt);
			return body.angularVelocity + Vector3.ClampMagnitude(w - body.angularVelocity, slerpDrive.maximumForce / inertia * dt);
		}

		/// <summary>The z drive: the body's speed along its own z axis moves toward the negated
		/// targetVelocity.z, as the engine's joints take it, by at most maximumForce.</summary>
		internal Vector3 DriveVelocity(Rigidbody body, float dt)
		{
			Vector3 local = Quaternion.Inverse(body.rotation) * body.velocity;
			local.z = Mathf.MoveTowards(local.z, -targetVelocity.z, zDrive.maximumForce / body.mass * dt);
			return body.rotation * local;
		}
	}

	/// <summary>Holds its body's pose relative to connectedBody, as it was at the first physics step.</summary>
	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
		[System.NonSerialized] bool held;
		[System.NonSerialized] Vector3 localPosition;
		[System.NonSerialized] Quaternion localRotation;

		internal void Hold()
		{
			if (connectedBody == null) return;
			Transform c = connectedBody.transform;
			if (!held)
			{
				localPosition = Quaternion.Inverse(c.rotation) * (transform.position - c.position);
				localRotation = Quaternion.Inverse(c.rotation) * transform.rotation;
				held = true;
			}
			transform.position = c.position + c.rotation * localPosition;
			transform.rotation = c.rotation * localRotation;
		}
	}

	/// <summary>
	/// Has no normal, unlike Unity's RaycastHit, so the normal that Collider.Hit is given is
	/// dropped.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point;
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
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public static class Physics
	{
		/// <summary>Every layer but Ignore Raycast (2).</summary>
		const int defaultLayers = ~(1 << 2);
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.Live().Where(g => ((1 << g.layer) & layerMask) != 0).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
		}

		static IEnumerable<RaycastHit> Hits(Ray ray, float radius, float maxDistance, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Cast(ray, radius, maxDistance, out hit)) yield return hit;
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, defaultLayers); }

		/// <summary>The nearest hit on the enabled colliders of the layers in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Hits(ray, 0, maxDistance, layerMask).OrderBy(h => h.distance).Take(1).ToArray();
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction)
		{
			return Hits(new Ray(origin, direction), radius, Mathf.Infinity, defaultLayers).OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Moves the bodies, then sends OnCollisionEnter, or OnTriggerEnter and OnTriggerExit
		/// where either is a trigger, to colliders whose bounds began or stopped overlapping.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.Live())
			{
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null) rb.Step(dt);
			}
			foreach (GameObject go in Engine.Live())
			{
				FixedJoint joint = go.GetComponent<FixedJoint>();
				if (joint != null) joint.Hold();
			}
			// Overlap is tested on world bounds, not collider shapes, and OnCollisionStay,
			// OnCollisionExit and OnTriggerStay are never sent; Unity tests the shapes and sends
			// all of these.
			Collider[] all = Colliders(-1).ToArray();
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					// A kinematic body here still gets OnCollisionEnter against static colliders
					// and other kinematic bodies, which Unity sends only when a non-kinematic body
					// takes part.
					if ((ra == null && rb == null) || ra == rb || Joined(ra, rb) || !bounds[i].Intersects(bounds[j])) continue;
					Collider a = all[i], b = all[j];
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (!touching.Contains(pair)) Contact(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && pair.Key && pair.Value && pair.Key.enabled && pair.Value.enabled && (pair.Key.isTrigger || pair.Value.isTrigger))
					Contact(pair.Key, pair.Value, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>Bodies joined by a fixed joint do not collide, as joints default to.</summary>
		static bool Joined(Rigidbody a, Rigidbody b)
		{
			if (a == null || b == null) return false;
			FixedJoint ja = a.GetComponent<FixedJoint>(), jb = b.GetComponent<FixedJoint>();
			return (ja != null && ja.connectedBody == b) || (jb != null && jb.connectedBody == a);
		}

		static void Contact(Collider a, Collider b, string message)
		{
			bool trigger = message != "OnCollisionEnter";
			Send(a, b, message, trigger ? (object)b : Collision(a, b));
			Send(b, a, message, trigger ? (object)a : Collision(b, a));
		}

		static Collision Collision(Collider self, Collider other)
		{
			// The one contact lies midway between the two bounds centres, with its normal along
			// the line between them, where Unity reports the points where the shapes touch.
			Vector3 p = (self.bounds.center + other.bounds.center) * 0.5f;
			return new Collision
			{
				contacts = new[] { new ContactPoint { point = p, normal = (self.bounds.center - other.bounds.center).normalized } }
			};
		}

		static void Send(Collider self, Collider other, string message, object value)
		{
			List<GameObject> to = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) to.Add(body.gameObject);
			Engine.Send(to, message, value, false);
		}

		internal static void Clear() { touching.Clear(); }
	}
}
