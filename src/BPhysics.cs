/// <summary>
/// Forecasts a ship's course under a timeline of orders from ShipInstructions, stepping a
/// BRigidBody copy 2000 times and switching steering and engine power as each order's time passes.
/// The kept points, with their times and velocities, go to the PathMesher and NavPath. FixedUpdate
/// applies the same steering and drive to the real Rigidbody, adopting orders as game time reaches
/// them. The forecast uses steerFrom/steerTime and the live ship steerFromReal/steerTimeReal, so
/// the two never disturb each other.
/// </summary>
[System.Serializable]
public class BPhysics : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform pathRenderer;
    protected UnityEngine.Transform pr;
    protected BRigidBody rb;
    protected Boo.Lang.Hash timeInstructions;
    /// <summary>
    /// positions, timeStamps and velocities are filled together, so entries at the same index
    /// describe one kept step.
    /// </summary>
    protected Boo.Lang.List positions;
    protected Boo.Lang.List timeStamps;
    protected Boo.Lang.List velocities;
    /// <summary>
    /// Order the live ship follows; it is null until the first order's time has passed.
    /// </summary>
    protected Instruction myInstr;
    /// <summary>
    /// Forward thrust added by the drive methods each step, taken from the current order's
    /// engineOutput.
    /// </summary>
    protected double enginePower;
    protected UnityEngine.Quaternion steerFrom;
    protected double steerTime;
    protected UnityEngine.Quaternion steerFromReal;
    protected double steerTimeReal;

    public BPhysics()
    {
        timeInstructions = new Boo.Lang.Hash();
        positions = new Boo.Lang.List();
        timeStamps = new Boo.Lang.List();
        velocities = new Boo.Lang.List();
        enginePower = 0.1;
        steerFrom = UnityEngine.Quaternion.identity;
        steerFromReal = UnityEngine.Quaternion.identity;
    }

    public void Start()
    {
        PrecalcPath(UnityEngine.Time.fixedTime);
    }

    public void RecalcPath()
    {
        PrecalcPath(UnityEngine.Time.fixedTime);
    }

    public void PrecalcPath(object startTime)
    {
        // Each recalculation starts from a fresh copy of the live body, so the forecast begins at
        // the present state.
        rb = new BRigidBody(gameObject);
        if (pr == null)
            pr = (UnityEngine.Transform)UnityEngine.Object.Instantiate(pathRenderer, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
        PrecalcSteps(2000, Boo.Lang.Runtime.RuntimeServices.UnboxDouble(startTime));
    }

    public void Update()
    {
        // Holding K recalculates the path every frame.
        if (UnityEngine.Input.GetKey("k"))
            PrecalcPath(UnityEngine.Time.fixedTime);
    }

    /// <summary>
    /// Component-wise difference of two quaternions treated as 4-vectors.
    /// </summary>
    public UnityEngine.Quaternion qSub(UnityEngine.Quaternion q1, UnityEngine.Quaternion q2) =>
        new UnityEngine.Quaternion { x = q1.x - q2.x, y = q1.y - q2.y, z = q1.z - q2.z, w = q1.w - q2.w };

    public void PrecalcSteps(int steps, double startTime)
    {
        ShipInstructions inst = (ShipInstructions)GetComponent(typeof(ShipInstructions));
        Instruction lastInst = inst.GetInstruction(0);
        UnityEngine.Vector3 lastPos = rb.position;
        positions.Clear();
        timeStamps.Clear();
        velocities.Clear();
        // Forecast steering starts from rb's rotation with the first order's engine output; the
        // live steering start is also reset to the present rotation.
        steerFrom = rb.rotation;
        steerTime = 0;
        enginePower = lastInst.engineOutput;
        steerTimeReal = 0;
        steerFromReal = rigidbody.rotation;
        double time = startTime;
        for (int i = 0; i < steps; i++)
        {
            // Points are kept at the first and last step and whenever rb is more than 6 units from
            // the last kept point (at 0.5 units per step, every 13th step), each recorded before
            // its step with that step's start time.
            if (i == 0 || i == steps - 1 || 
                    !((lastPos - rb.position).magnitude <= 6))
            {
                lastPos = rb.position;
                positions.Add(rb.position);
                timeStamps.Add(time);
                velocities.Add(rb.velocity);
            }
            rb.Step(UnityEngine.Time.fixedDeltaTime);
            time += UnityEngine.Time.fixedDeltaTime;
            Instruction inst1 = inst.FindClosest(time);
            if (inst1 != null)
            {
                // The order's marker is moved to the step nearest its time.
                if (inst.Dist(inst1.timeStamp, time) < UnityEngine.Time.fixedDeltaTime / 2)
                    inst1.widget.transform.position = rb.position;
                // An order becomes active only when it is newer than the current one and not later
                // than now; steering then restarts from the present rotation and engine power
                // switches.
                if (!(inst1.timeStamp <= lastInst.timeStamp) && !(inst1.timeStamp > time))
                {
                    steerTime = 0;
                    steerFrom = rb.rotation;
                    lastInst = inst1;
                    enginePower = lastInst.engineOutput;
                }
            }
            // Steering and drive act after the step, so their force goes into the next rb.Step and
            // the first step runs with none queued.
            SteerToBPhysics(rb, lastInst.steerRate);
            DriveToSteeringBPhysics(rb);
        }
        PathMesher pathRender = (PathMesher)pr.GetComponent(typeof(PathMesher));
        // The mesher and NavPath get the same kept points, so their indices line up with
        // timeStamps and velocities.
        pathRender.ChangeMesh(positions, velocities);
        NavPath nav = (NavPath)GetComponent(typeof(NavPath));
        nav.SetPositions(positions);
        nav.SetTimeStamps(timeStamps);
        nav.SetVelocities(velocities);
    }

    public void FixedUpdate()
    {
        ShipInstructions inst = (ShipInstructions)GetComponent(typeof(ShipInstructions));
        Instruction newInstr = inst.FindClosest(UnityEngine.Time.fixedTime);
        // The live ship adopts an order only once its time has come, and never steps back to an
        // earlier one; steering then restarts from the present rotation, as in PrecalcSteps.
        if (newInstr != null && !(newInstr.timeStamp > UnityEngine.Time.fixedTime))
            if (myInstr == null || !(myInstr.timeStamp >= newInstr.timeStamp))
            {
                myInstr = newInstr;
                steerTimeReal = 0;
                steerFromReal = rigidbody.rotation;
            }
        // Before any order starts, the live ship gets neither steering nor drive.
        if (myInstr != null)
        {
            SteerTo(rigidbody, myInstr.steerRate);
            DriveToSteering(rigidbody);
        }
    }

    public UnityEngine.Vector3 ToSpeedForce(UnityEngine.Vector3 current, UnityEngine.Vector3 target, double mass)
    {
        UnityEngine.Vector3 result = (target - current) * (float)mass;
        if (!(result.magnitude <= 1))
            result.Normalize();
        return result;
    }

    public UnityEngine.Vector3 ToFacingVelocity(UnityEngine.Vector3 current, UnityEngine.Quaternion rotation) =>
        UnityEngine.Vector3.Dot(rotation * new UnityEngine.Vector3(0, 0, 1), current) * (rotation * new UnityEngine.Vector3(0, 0, 1));

    public void DriveToSteeringBPhysics(BRigidBody rBody)
    {
        UnityEngine.Vector3 facing = ToFacingVelocity(rBody.velocity, rBody.rotation);
        UnityEngine.Vector3 speedForce = ToSpeedForce(rBody.velocity, facing, rBody.mass);
        // The total force is the capped correction toward the forward part of the velocity, which
        // cancels sideways drift, plus enginePower along the heading; velocity (1,0,1) facing +z
        // at mass 1 gives (-1,0,0) plus (0,0,0.1).
        rBody.AddForce(speedForce + rBody.rotation * new UnityEngine.Vector3(0, 0, (float)enginePower));
    }

    public void DriveToSteering(UnityEngine.Rigidbody rBody)
    {
        UnityEngine.Vector3 facing = ToFacingVelocity(rBody.velocity, rBody.rotation);
        UnityEngine.Vector3 speedForce = ToSpeedForce(rBody.velocity, facing, rBody.mass);
        // Same force as DriveToSteeringBPhysics, applied to the live Rigidbody.
        rBody.AddForce(speedForce + rBody.rotation * new UnityEngine.Vector3(0, 0, (float)enginePower));
    }

    public UnityEngine.Vector3 SteeringTargetBPhysics(BRigidBody rBody, UnityEngine.Vector3 targetAV)
    {
        UnityEngine.Vector3 dAV = targetAV - rBody.angularVelocity;
        UnityEngine.Vector3 torque = rBody.inertia.MultiplyVector(dAV);
        UnityEngine.Vector3 gyroTorque = UnityEngine.Vector3.Cross(rBody.angularVelocity, rBody.inertia.MultiplyVector(rBody.angularVelocity));
        return torque + gyroTorque;
    }

    public UnityEngine.Vector4 SteeringTarget(UnityEngine.Rigidbody rBody, UnityEngine.Vector3 targetAV)
    {
        UnityEngine.Vector3 dAV = targetAV - rBody.angularVelocity;
        UnityEngine.Matrix4x4 inertia = default(UnityEngine.Matrix4x4);
        inertia[0, 0] = rBody.inertiaTensor.x;
        inertia[1, 1] = rBody.inertiaTensor.y;
        inertia[2, 2] = rBody.inertiaTensor.z;
        inertia[3, 3] = 1f;
        UnityEngine.Vector4 torque = inertia * (UnityEngine.Vector4)dAV;
        UnityEngine.Vector3 gyroTorque = UnityEngine.Vector3.Cross(rBody.angularVelocity, (UnityEngine.Vector3)(inertia * (UnityEngine.Vector4)rBody.angularVelocity));
        return torque + (UnityEngine.Vector4)gyroTorque;
    }

    public void SteerToBPhysics(BRigidBody rBody, UnityEngine.Vector3 targetR)
    {
        // Same absolute interpolation as SteerTo, on the forecast body with its own
        // steerFrom/steerTime, which PrecalcSteps resets.
        rBody.rotation = UnityEngine.Quaternion.Slerp(steerFrom, UnityEngine.Quaternion.Euler(targetR), (float)steerTime);
        steerTime += 0.0010;
    }

    public void SteerTo(UnityEngine.Rigidbody rBody, UnityEngine.Vector3 targetR)
    {
        // steerFromReal and steerTimeReal are reset when FixedUpdate adopts a new order and when
        // the path is recalculated.
        rBody.rotation = UnityEngine.Quaternion.Slerp(steerFromReal, UnityEngine.Quaternion.Euler(targetR), (float)steerTimeReal);
        steerTimeReal += 0.0010;
    }
}
