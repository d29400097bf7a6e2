/// <summary>
/// Steers a ship toward a target by running its own controller on a BRigidBody copy. CreatePath
/// replays maxSteps steps from the live state to record a planned track, then hands the thinned
/// points to the PathMesher and PathGui. After that, FixedUpdate drives the real Rigidbody with the
/// same Seek controller, one step at a time. Each fixed step copies the live state into rb, steps
/// it, writes its horizontal and angular velocity back, and replans when the stepped position
/// drifts more than 0.9 units horizontally from the stored track. Height is handled apart, by
/// easing the vertical velocity toward the target's y.
/// </summary>
[System.Serializable]
public class AutoSteer : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once in Start to draw the planned track; pr holds the clone, which OnDestroy
    /// removes.
    /// </summary>
    public UnityEngine.Transform pathRenderer;
    /// <summary>
    /// Simulated body shared by planning and live steering; Init, ReInit and each FixedUpdate
    /// overwrite its state from the live object, so its contents between calls are scratch.
    /// </summary>
    protected BRigidBody rb;
    protected UnityEngine.Transform pr;
    protected PathGui pathGui;
    /// <summary>
    /// Set once the first path is built; until then FixedUpdate only manages height.
    /// </summary>
    protected bool path;
    protected int maxSteps;
    /// <summary>
    /// Planned position at the start of each planning step, indexed by step; FixedUpdate walks
    /// pathIndex through it to measure drift.
    /// </summary>
    protected UnityEngine.Vector3[] positionHistory;
    protected int pathIndex;
    /// <summary>
    /// Track points kept at least one unit apart, seeded by Init with the start position, while
    /// pathVelocities is seeded with the start velocity.
    /// </summary>
    protected Boo.Lang.List pathPositions;
    protected Boo.Lang.List pathVelocities;
    /// <summary>
    /// Goal in world space; CreatePath takes only its x and z, and y serves as the cruise height.
    /// </summary>
    public UnityEngine.Vector3 target;
    protected int activeIndex;
    public double acceleration;
    public float maxSpeed;
    protected float speed;
    public double turningSpeed;
    protected bool targetFound;
    protected UnityEngine.Quaternion steerFrom;
    protected double steerTime;
    protected UnityEngine.Quaternion steerFromReal;
    protected double steerTimeReal;

    public AutoSteer()
    {
        maxSteps = 20000;
        // The array length is fixed here, so changing maxSteps later does not resize it.
        positionHistory = new UnityEngine.Vector3[maxSteps];
        pathPositions = new Boo.Lang.List();
        pathVelocities = new Boo.Lang.List();
        target = UnityEngine.Vector3.zero;
        acceleration = 0.09;
        maxSpeed = 1.02f;
        turningSpeed = 0.01;
        steerFrom = UnityEngine.Quaternion.identity;
        steerFromReal = UnityEngine.Quaternion.identity;
    }

    public void Start()
    {
        rb = new BRigidBody(gameObject);
        if (pr == null)
        {
            // The path renderer is cloned once and takes its radius from GuiInfo.
            pr = (UnityEngine.Transform)UnityEngine.Object.Instantiate(pathRenderer, new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity);
            ((PathMesher)pr.GetComponent(typeof(PathMesher))).radius = ((GuiInfo)GetComponent(typeof(GuiInfo))).radius;
        }
        PrePath();
        pathGui = (PathGui)GetComponent(typeof(PathGui));
    }

    public void PrePath()
    {
        UnityEngine.Vector3 pos = new UnityEngine.Vector3((float)((UnityEngine.Random.value - 0.5) * 100), 0, -(UnityEngine.Random.value * 100 + 100));
    }

    public void CreatePath(UnityEngine.Vector3 _target)
    {
        targetFound = false;
        // Only the horizontal goal comes from _target; the previous height is put back, so
        // CreatePath never changes the cruise height.
        float y = target.y;
        target = _target;
        target.y = y;
        // Init resets rb to the live state and restarts the lists, so each plan starts from where
        // the ship is now.
        Init();
        pathIndex = 0;
        // Every step is planned, filling positionHistory[0..maxSteps-1]; PlanStep advances
        // pathIndex, which is reset afterward for following.
        for (int i = 0; i < maxSteps; i++)
            PlanStep();
        BuildPath();
        // Planning has moved rb far ahead, so it is reset to the live state before FixedUpdate
        // uses it.
        ReInit();
        path = true;
        pathIndex = 0;
        targetFound = false;
    }

    public void FixedUpdate()
    {
        float currentV = transform.rigidbody.velocity.y;
        // The wanted vertical speed is the gap to target.y, capped at ±0.5, and the actual
        // vertical speed moves toward it by at most 0.01 per fixed step; 3 units below target
        // gives a wanted 0.5, so from rest the climb goes 0.01, 0.02 and so on.
        float delta = -(transform.position.y - target.y);
        delta = UnityEngine.Mathf.Clamp(delta, -0.5f, 0.5f);
        UnityEngine.Vector3 p;
        UnityEngine.Vector3 cur;
        float vy = UnityEngine.Mathf.MoveTowards(currentV, delta, 0.01f);
        UnityEngine.Vector3 r = transform.rigidbody.velocity;
        UnityEngine.Vector3 cur2;
        UnityEngine.Vector3 p3;
        r.y = vy;
        transform.rigidbody.velocity = r;
        if (path)
        {
            // Only x and z of the live velocity are copied; rb keeps its own y, and height stays
            // with the code above.
            rb.velocity.x = transform.rigidbody.velocity.x;
            rb.velocity.z = transform.rigidbody.velocity.z;
            rb.angularVelocity = transform.rigidbody.angularVelocity;
            rb.position = transform.position;
            rb.rotation = transform.rotation;
            // Step runs Seek and one integration on rb, so the live ship gets the same control the
            // plan used.
            Step();
            // Only rb's horizontal and angular velocity go back to the Rigidbody; position is left
            // to the physics engine, and the vertical speed set above is kept.
            cur2 = transform.rigidbody.velocity;
            cur2.x = rb.velocity.x;
            transform.rigidbody.velocity = cur2;
            p3 = transform.rigidbody.velocity;
            p3.z = rb.velocity.z;
            transform.rigidbody.velocity = p3;
            transform.rigidbody.angularVelocity = rb.angularVelocity;
            // Once all maxSteps entries are used, no drift check runs and the ship keeps seeking
            // without replanning.
            if (pathIndex < positionHistory.Length)
            {
                cur = rb.position;
                p = positionHistory[pathIndex];
                cur.y = 0;
                p.y = 0;
                // Drift is measured in the horizontal plane; more than 0.9 units off the stored
                // entry rebuilds the plan from the current state, calls PathGui.RepositionIgnites,
                // and restarts pathIndex at 0.
                if (!(UnityEngine.Vector3.Distance(cur, p) <= 0.9))
                {
                    CreatePath(target);
                    pathGui.RepositionIgnites();
                }
                else
                    pathIndex = pathIndex + 1;
            }
        }
    }

    public void Update()
    {
        // Each frame, the PathMesher's KillPosition result for the ship's position is handed to
        // PathGui as killIndex.
        PathMesher a = (PathMesher)pr.GetComponent(typeof(PathMesher));
        int kIndex = a.KillPosition(transform.position);
        PathGui g = (PathGui)GetComponent(typeof(PathGui));
        g.killIndex = kIndex;
    }

    public void OnSelect()
    {
        PathMesher a = (PathMesher)pr.GetComponent(typeof(PathMesher));
        a.Show();
    }

    public void OnDeselect()
    {
        PathMesher a = (PathMesher)pr.GetComponent(typeof(PathMesher));
        a.Hide();
    }

    public void Init()
    {
        // The lists are replaced rather than cleared, so a list handed to PathMesher or PathGui
        // earlier keeps its contents.
        pathPositions = new Boo.Lang.List();
        pathVelocities = new Boo.Lang.List();
        rb.Init(gameObject);
        pathPositions.Add(rb.position);
        pathVelocities.Add(rb.velocity);
    }

    public void ReInit() =>
        rb.Init(gameObject);

    public void PlanStep()
    {
        Seek(target, rb.position);
        // A point is stored only when rb is at least one unit from the last stored point (index
        // -1); at 0.05 units per step, that is about one point every 20 steps.
        if (!((rb.position - (UnityEngine.Vector3)pathPositions[-1]).magnitude < 1))
            pathPositions.Add(rb.position);
        // Each position is recorded before rb is stepped, so entry k is the state at the start of
        // step k.
        pathIndex = pathIndex + 1;
        positionHistory[pathIndex - 1] = rb.position;
        rb.Step(UnityEngine.Time.fixedDeltaTime);
    }

    /// <summary>
    /// Same control and integration as PlanStep, without recording anything.
    /// </summary>
    public void Step()
    {
        Seek(target, rb.position);
        rb.Step(UnityEngine.Time.fixedDeltaTime);
    }

    public void BuildPath()
    {
        Boo.Lang.List p = new Boo.Lang.List();
        // Points are flattened to y = 0 for the mesh and the GUI; PathGui gets target.y separately
        // as the height.
        foreach (UnityEngine.Vector3 pos in pathPositions)
            p.Add(new UnityEngine.Vector3(pos.x, 0, pos.z));
        PathMesher pm = (PathMesher)pr.GetComponent(typeof(PathMesher));
        pm.ChangeMesh(p, pathVelocities);
        pathGui = (PathGui)GetComponent(typeof(PathGui));
        pathGui.SetPositions(p, target.y);
    }

    /// <summary>
    /// Radius of the circle traced at a given speed and yaw rate; speed 1 at 0.5 rad/s gives 2, and
    /// a zero rate gives infinity.
    /// </summary>
    public float TurningRadius(float speed, float rate) =>
        speed / UnityEngine.Mathf.Abs(rate);

    /// <summary>
    /// Inverse of TurningRadius: the yaw rate that keeps the given speed on a circle of maxRadius.
    /// </summary>
    public float CalcMinTurnSpeed(float speed, float maxRadius) =>
        speed / maxRadius;

    public void Slew()
    {
        UnityEngine.Vector3 lastVel = rb.velocity;
        UnityEngine.Vector3 desired = rb.rotation * new UnityEngine.Vector3(0, 0, lastVel.magnitude);
        // Velocity is pulled toward the heading with its speed kept, a fixedDeltaTime share of the
        // gap per step (2% at a 0.02 s step), so the course follows the nose.
        UnityEngine.Vector3 vel = UnityEngine.Vector3.Lerp(lastVel, desired, (float)(1 * UnityEngine.Time.fixedDeltaTime));
        rb.velocity = vel;
    }

    public void nAccelerate()
    {
        // The force gives a forward acceleration of acceleration units per second squared,
        // whatever the mass.
        UnityEngine.Vector3 a = rb.rotation * UnityEngine.Vector3.forward * (float)acceleration * (float)rb.mass;
        rb.AddForce(a);
    }

    public void nDecelerate()
    {
        float x = (float)(UnityEngine.Vector3.Dot(rb.velocity, rb.rotation * UnityEngine.Vector3.forward) * rb.mass);
        x = UnityEngine.Mathf.Min(x, 0.1f);
        // Brakes with a force against the heading, proportional to the forward speed, mass and
        // acceleration.
        UnityEngine.Vector3 a = rb.rotation * UnityEngine.Vector3.forward * -UnityEngine.Vector3.Dot(rb.velocity, rb.rotation * UnityEngine.Vector3.forward) * (float)rb.mass * (float)acceleration;
        rb.AddForce(a);
    }

    public void Decelerate()
    {
        UnityEngine.Vector3 neededV = UnityEngine.Vector3.ClampMagnitude(rb.rotation * UnityEngine.Vector3.forward * rb.velocity.magnitude, maxSpeed);
        // The braking force opposes the whole velocity, sideways drift included, scaled by mass,
        // fixed step and acceleration; at 1 unit/s, mass 1, 0.09 and a 0.02 s step, the force is
        // 0.0018.
        UnityEngine.Vector3 force = -rb.velocity * (float)rb.mass * UnityEngine.Time.fixedDeltaTime * (float)acceleration;
        rb.AddForce(force);
    }

    public void Accelerate()
    {
        UnityEngine.Vector3 neededV = rb.rotation * UnityEngine.Vector3.forward * maxSpeed;
        // The force pulls velocity toward maxSpeed along the heading and, acting on the whole
        // difference, also cancels sideways drift; from rest facing +z with mass 1 and a 0.02 s
        // step, it is about 0.0018 forward.
        UnityEngine.Vector3 force = (neededV - rb.velocity) * (float)rb.mass * UnityEngine.Time.fixedDeltaTime * (float)acceleration;
        rb.AddForce(force);
    }

    public void Seek(UnityEngine.Vector3 p, UnityEngine.Vector3 position)
    {
        UnityEngine.Vector3 offset;
        int mult;
        UnityEngine.Vector3 v;
        float dot;
        float distPerFrame;
        float changeInAngle;
        double turnRad;
        double thresh;
        float maxRadInTime;
        System.Func<float, bool> clearance;
        double accelInTime;
        double time;
        int turnsign;
        UnityEngine.Vector3 vx;
        UnityEngine.Vector3 vec3;
        UnityEngine.Vector3 vx2;

        SeekState state = new SeekState();
        // Seek only queues force and torque on rb; the caller's rb.Step applies them.
        offset = p - position;
        offset.y = 0;
        // Near the target, measured against four times the squared speed, the ship only brakes and
        // does not steer: at speed 1 that is within 4 units, at speed 0.5 within 1.
        if (!(offset.magnitude >= 4 * rb.velocity.sqrMagnitude)) {
            Decelerate();
        }
        else 
        {
            // toTarget is the target's position relative to where the ship will be after coasting
            // one second; if that is exactly zero, the plain offset is used.
            state.toTarget = offset - rb.velocity;
            if (state.toTarget.magnitude == 0)
                state.toTarget = offset;
            mult = 1;
            v = rb.rotation * UnityEngine.Vector3.forward;
            state.right = rb.rotation * UnityEngine.Vector3.right;
            state.left = -state.right;
            // Heading and target direction are both unit vectors, so dot is the cosine of the
            // heading error.
            dot = UnityEngine.Vector3.Dot(v, offset.normalized);
            distPerFrame = rb.velocity.magnitude * UnityEngine.Time.fixedDeltaTime;
            changeInAngle = UnityEngine.Mathf.Abs(rb.angularVelocity.y) * UnityEngine.Time.fixedDeltaTime;
            turnRad = (distPerFrame / (0.8 * UnityEngine.Mathf.Sin(changeInAngle)));
            // Radius from the current speed and yaw rate, with a 10% margin; with no yaw rate it
            // is infinite (NaN at rest), so the clearance test fails and the ship brakes.
            turnRad = ((double)TurningRadius((float)rb.velocity.magnitude, rb.angularVelocity.y) * 1.1);
            thresh = 1;
            maxRadInTime = maxSpeed;
            // forwardDistance is the target's distance along the heading (negative when behind);
            // sideDistance is its unsigned sideways distance.
            state.forwardDistance = UnityEngine.Vector3.Dot(v, offset);
            state.sideDistance = UnityEngine.Mathf.Abs(UnityEngine.Vector3.Dot(state.right, offset));
            // The clearance test reads the SeekState filled above, so those fields must be set
            // before it runs.
            clearance = new ClearanceCheck(state).Invoke;
            accelInTime = 0;
            // With room to reach the target at the present turning radius, the ship speeds up
            // toward maxSpeed; otherwise it brakes, which shrinks the radius at the same yaw rate.
            if (clearance((float)turnRad))
            {
                if (clearance((float)turnRad))
                    Accelerate();
            }
            else {
                Decelerate();
            }
            time = accelInTime * UnityEngine.Time.fixedDeltaTime;
            turnsign = 1;
            if (!(UnityEngine.Vector3.Cross(v, offset).y >= 0))
                turnsign = -1;
            vx = UnityEngine.Vector3.Cross(v, offset);
            // Atan2 of the cross y and dot gives the signed heading error, up to ±π, with its sine
            // scaled by the target's distance: beyond one unit a small error reads larger (6° at ten
            // units reads 46°), which keeps the yaw rate up and ClearanceCheck's turning radius
            // short as the ship lines up on its goal.
            // Dividing by π and scaling by turningSpeed sets the target yaw rate, e.g. a 90° error
            // with 0.01 gives 0.005.
            vec3 = new UnityEngine.Vector3(0, UnityEngine.Mathf.Atan2(vx.y, dot), 0);
            vx = vec3 / UnityEngine.Mathf.PI * (float)mult * (float)turningSpeed;
            // The torque, inertia times the yaw-rate error, would close the gap in one second and
            // rb.Step applies one fixed step of it; the wanted rate has no x or z part, so any
            // roll or pitch rate is pushed toward zero too.
            vx2 = vx - rb.angularVelocity;
            rb.AddTorque((UnityEngine.Vector3)(rb.inertia * (UnityEngine.Vector4)vx2));
            // Slew runs after force and torque are queued, bending the velocity toward the present
            // heading.
            Slew();
        }
    }

    public UnityEngine.Vector3 ToSpeedForce(UnityEngine.Vector3 current, UnityEngine.Vector3 _target, double mass)
    {
        // Mass-scaled velocity difference, capped at length 1 by normalizing; a difference of 3 at
        // mass 2 gives 6, which is cut to 1.
        UnityEngine.Vector3 result = (_target - current) * (float)mass;
        if (!(result.magnitude <= 1))
            result.Normalize();
        return result;
    }

    /// <summary>
    /// Component of the velocity along the rotation's forward axis; (1,0,1) facing +z gives
    /// (0,0,1).
    /// </summary>
    public UnityEngine.Vector3 ToFacingVelocity(UnityEngine.Vector3 current, UnityEngine.Quaternion rotation) =>
        UnityEngine.Vector3.Dot(rotation * new UnityEngine.Vector3(0, 0, 1), current) * (rotation * new UnityEngine.Vector3(0, 0, 1));

    public void DriveToSteeringBPhysics(BRigidBody rBody)
    {
        UnityEngine.Vector3 facing = ToFacingVelocity(rBody.velocity, rBody.rotation);
        UnityEngine.Vector3 speedForce = ToSpeedForce(rBody.velocity, facing, rBody.mass);
    }

    public UnityEngine.Vector3 SteeringTargetBPhysics(BRigidBody rBody, UnityEngine.Vector3 targetAV)
    {
        UnityEngine.Vector3 dAV = targetAV - rBody.angularVelocity;
        UnityEngine.Vector3 torque = rBody.inertia.MultiplyVector(dAV);
        // Torque that reaches targetAV in one second, plus the gyroscopic term ω × (Iω) needed to
        // hold a spinning body's rate.
        UnityEngine.Vector3 gyroTorque = UnityEngine.Vector3.Cross(rBody.angularVelocity, rBody.inertia.MultiplyVector(rBody.angularVelocity));
        return torque + gyroTorque;
    }

    public UnityEngine.Vector4 SteeringTarget(UnityEngine.Rigidbody rBody, UnityEngine.Vector3 targetAV)
    {
        UnityEngine.Vector3 dAV = targetAV - rBody.angularVelocity;
        // Same as above for a Unity Rigidbody, with a diagonal matrix built from inertiaTensor and
        // [3,3] = 1.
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
        // Rotation is set outright, interpolated from the fixed steerFrom toward the target Euler
        // angles in degrees; steerTime grows 0.001 per call, so the target is reached after 1000
        // calls and Slerp then holds it.
        rBody.rotation = UnityEngine.Quaternion.Slerp(steerFrom, UnityEngine.Quaternion.Euler(targetR), (float)steerTime);
        steerTime += 0.0010;
    }

    public void SteerTo(UnityEngine.Rigidbody rBody, UnityEngine.Vector3 targetR)
    {
        rBody.rotation = UnityEngine.Quaternion.Slerp(steerFromReal, UnityEngine.Quaternion.Euler(targetR), (float)steerTimeReal);
        steerTimeReal += 0.0010;
    }

    public void DrawCircle(UnityEngine.Vector3 p, float r, UnityEngine.Color c)
    {
        bool started = false;
        UnityEngine.Vector3 last = default(UnityEngine.Vector3);
        // Draws 359 debug lines joining points one degree apart on a circle of radius r in the XZ
        // plane, starting on the +z side of p; the first point only seeds last.
        for (int ang = 0; ang < 360; ang++)
        {
            float i = UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * ang) * r;
            float j = UnityEngine.Mathf.Cos(UnityEngine.Mathf.Deg2Rad * ang) * r;
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(i, 0, j) + p;
            if (started)
                UnityEngine.Debug.DrawLine(pos, last, c);
            last = pos;
            started = true;
        }
    }

    public void OnDestroy()
    {
        // Removes the cloned path renderer with the ship; the check skips a clone that was never
        // made or is already destroyed.
        if (pr)
            UnityEngine.Object.Destroy(pr.gameObject);
    }

    /// <summary>
    /// Per-call values that Seek computes and ClearanceCheck reads.
    /// </summary>
    [System.Serializable]
    internal class SeekState
    {
        internal UnityEngine.Vector3 toTarget;
        internal UnityEngine.Vector3 right;
        internal UnityEngine.Vector3 left;
        internal float forwardDistance;
        internal float sideDistance;

        public SeekState()
        {
        }
    }

    /// <summary>
    /// Wraps a SeekState so that Invoke can be passed as a Func&lt;float, bool&gt;.
    /// </summary>
    [System.Serializable]
    internal class ClearanceCheck
    {
        internal SeekState state;
        public ClearanceCheck(SeekState s) =>
            state = s;

        public bool Invoke(float radius)
        {
            // Turning circles of the given radius sit to the ship's right and left; toTarget must
            // lie outside both, and the target must be more than one radius ahead, or ahead and
            // within one radius sideways. With radius 2 and the target 5 straight ahead, both
            // centres are about 5.4 away and 5 > 2, so it passes.
            return (state.right * radius - state.toTarget).magnitude > radius && (state.left * radius - state.toTarget).magnitude > radius && (state.forwardDistance > radius || state.forwardDistance > 0 && state.sideDistance < radius);
        }
    }
}
