/// <summary>
/// Integrates a rigid body by hand so ships can be forecast without the physics engine. Its state
/// comes from a GameObject's Rigidbody, another BRigidBody or fixed defaults. AddForce and
/// AddTorque only accumulate, and Step consumes the totals, integrates velocity, position and
/// rotation, and then clears them.
/// </summary>
[System.Serializable]
public class BRigidBody
{
    public double mass;
    /// <summary>
    /// Diagonal inertia with [3,3] = 1 so that it stays invertible; inertialInverse caches its
    /// inverse.
    /// </summary>
    public UnityEngine.Matrix4x4 inertia;
    protected UnityEngine.Matrix4x4 inertialInverse;
    public UnityEngine.Vector3 position;
    public UnityEngine.Vector3 velocity;
    protected UnityEngine.Vector3 localVelocity;
    public UnityEngine.Vector3 angularVelocity;
    protected UnityEngine.Vector3 eulerAngles;
    protected double speed;
    public UnityEngine.Quaternion rotation;
    /// <summary>
    /// forces and moments sum AddForce and AddTorque calls until the next Step clears them.
    /// </summary>
    public UnityEngine.Vector3 forces;
    public UnityEngine.Vector3 moments;
    public float drag;
    public float angularDrag;

    public BRigidBody(UnityEngine.GameObject gameObject)
    {
        Init(gameObject);
    }

    public BRigidBody(BRigidBody rb)
    {
        Init(rb);
    }

    public BRigidBody()
    {
        Init();
    }

    public void Init(UnityEngine.GameObject gameObject)
    {
        position = gameObject.transform.position;
        rotation = gameObject.transform.rotation;
        velocity = gameObject.rigidbody.velocity;
        angularVelocity = gameObject.rigidbody.angularVelocity;
        mass = gameObject.rigidbody.mass;
        // The inverse below needs every inertiaTensor component to be nonzero.
        inertia = default(UnityEngine.Matrix4x4);
        inertia[0, 0] = gameObject.rigidbody.inertiaTensor.x;
        inertia[1, 1] = gameObject.rigidbody.inertiaTensor.y;
        inertia[2, 2] = gameObject.rigidbody.inertiaTensor.z;
        inertia[3, 3] = 1f;
        inertialInverse = UnityEngine.Matrix4x4.Inverse(inertia);
        forces = new UnityEngine.Vector3(0, 0, 0);
        moments = new UnityEngine.Vector3(0, 0, 0);
        drag = gameObject.rigidbody.drag;
        angularDrag = gameObject.rigidbody.angularDrag;
    }

    public void Init(BRigidBody rb)
    {
        // The matrix, vector and quaternion fields are structs, so the copy is independent of rb.
        position = rb.position;
        rotation = rb.rotation;
        velocity = rb.velocity;
        angularVelocity = rb.angularVelocity;
        mass = rb.mass;
        inertia = rb.inertia;
        inertialInverse = rb.inertialInverse;
        forces = rb.forces;
        moments = rb.moments;
        drag = rb.drag;
        angularDrag = rb.angularDrag;
    }

    public void Init()
    {
        position = UnityEngine.Vector3.zero;
        rotation = UnityEngine.Quaternion.identity;
        velocity = UnityEngine.Vector3.zero;
        angularVelocity = UnityEngine.Vector3.zero;
        mass = 1;
        inertia = UnityEngine.Matrix4x4.identity;
        inertialInverse = UnityEngine.Matrix4x4.Inverse(inertia);
        forces = UnityEngine.Vector3.zero;
        moments = UnityEngine.Vector3.zero;
        drag = 0;
        angularDrag = 0;
    }

    public void AddTorque(UnityEngine.Vector3 torque)
    {
        moments = moments + torque;
    }

    public void AddForce(UnityEngine.Vector3 force)
    {
        forces = forces + force;

    }

    public float qMag(UnityEngine.Quaternion q) =>
        UnityEngine.Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);

    public float qMagSqr(UnityEngine.Quaternion q) =>
        q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;

    /// <summary>
    /// Quaternion helpers treat quaternions as 4-vectors; scaling and division work in double and
    /// round back to float.
    /// </summary>
    public UnityEngine.Quaternion qScale(UnityEngine.Quaternion q, double s)
    {
        q.x = (float)(q.x * s);
        q.y = (float)(q.y * s);
        q.z = (float)(q.z * s);
        q.w = (float)(q.w * s);
        return q;
    }

    public UnityEngine.Quaternion qDiv(UnityEngine.Quaternion q, double d)
    {
        q.x = (float)(q.x / d);
        q.y = (float)(q.y / d);
        q.z = (float)(q.z / d);
        q.w = (float)(q.w / d);
        return q;
    }

    public UnityEngine.Quaternion qAdd(UnityEngine.Quaternion q1, UnityEngine.Quaternion q2)
    {
        q1.x = q1.x + q2.x;
        q1.y = q1.y + q2.y;
        q1.z = q1.z + q2.z;
        q1.w = q1.w + q2.w;
        return q1;
    }

    public static void Assert(bool condition)
    {
        // Throws a plain Exception with no message when the condition is false.
        if (!condition) throw new System.Exception();
    }

    public void Step(double dt)
    {
        //Drag
        forces = forces - velocity * drag * velocity.magnitude;
        // Linear drag above is quadratic (v = 2 along x with drag 0.5 gives -2); angular drag is
        // proportional to I·ω.
        moments = moments - inertia.MultiplyVector(angularVelocity * angularDrag);
        UnityEngine.Vector3 dLinmom = forces / (float)mass;


        // Semi-implicit Euler: velocity is updated first and position moves with the new velocity.
        velocity = velocity + dLinmom * (float)dt;
        position = position + velocity * (float)dt;

        // The gyroscopic term ω × (Iω) is removed before dividing by inertia, per Euler's rotation
        // equations.
        UnityEngine.Vector3 gyroTorque = UnityEngine.Vector3.Cross(angularVelocity, inertia.MultiplyVector(angularVelocity));

        UnityEngine.Vector3 dAngmom = inertialInverse.MultiplyVector(moments - gyroTorque) * (float)dt;
        angularVelocity = angularVelocity + dAngmom;

        // Angular velocity is in radians per second, and 57.29578 converts it to degrees for
        // Quaternion.Euler; 0.5 rad/s over 0.02 s is about 0.57°.
        UnityEngine.Vector3 avdelt = angularVelocity * 57.29578f * (float)dt;

        UnityEngine.Quaternion angVq = UnityEngine.Quaternion.Euler(avdelt.x, avdelt.y, avdelt.z);

        // Multiplying on the right applies the increment in the body's local frame.
        rotation = rotation * angVq;

        // Clearing makes each force count for exactly one step, so callers queue forces before
        // every Step.
        forces.Set(0, 0, 0);
        moments.Set(0, 0, 0);
    }
}
