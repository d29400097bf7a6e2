/*
 * Searches for a route by running the A* coroutine over simulated body states. Each neighbour
 * comes from resetting the body to a state, applying one of nine action combinations, stepping the
 * physics once and capturing the result. RouteState is the search node; its loose equality lets
 * nearby simulated states count as the same node. Update redraws the open set's positions and,
 * once found, the path through a PathMesher on a cloned path renderer.
 */
using UnityEngine;
using Boo.Lang;

public class RouteState : AstarNode
{
	public Vector3 position;
	public Vector3 velocity;
	public double a;
	public double r;

	public RouteState(BRigidBody rb)
	{
		position = rb.position;
		a = rb.rotation.eulerAngles.y;
		r = rb.angularVelocity.y;
		velocity = rb.velocity;
	}
	
	public RouteState(Vector3 _p, float _a, float _r, Vector3 _v)
	{
		position = _p;
		a = _a;
		r = _r;
		velocity = _v;
	}
	
	public float Scale(float value, float scale)
	{
		return Mathf.Floor(value * scale);
	}
	
	public Vector3 GetPosition()
	{
		return position;
	}
	
	public float GetAngle()
	{
		return (float)a;
	}
	
	public override int GetHashCode()
	{
		// Floors each scaled component. For example, position x 3.7 and z 2.2, a 45.06, and zero
		// velocity and spin give 102 + 213 + 5850 = 6165; checked makes an out-of-range result
		// throw OverflowException.
		return checked((int)(
					Scale(position.z,1) * 51 + 
					Scale(position.x,1) * 71 +
					Scale((float)a, 10) * 13 +
					Scale(velocity.x, 1000) * 21 +
					Scale(velocity.z, 1000) +
					Scale((float)r, 100)
					));
	}
	
	public static bool operator ==(RouteState lhs, RouteState rhs)
	{
		// Two states match when their positions are under 1.1 units apart and their velocities
		// under 1.01 apart; heading and spin are ignored.
		return !(
					Vector3.Distance(lhs.position, rhs.position) >= 1.1  ||
					Vector3.Distance(lhs.velocity, rhs.velocity) >= 1.01
				);
	}

	public static bool operator !=(RouteState lhs, RouteState rhs)
	{
		return !(lhs == rhs);
	}

	/// <summary>
	/// Hashtables and AstarNode's == match states through this tolerance.
	/// </summary>
	public override bool Equals(object o)
	{
		return o is RouteState && this == (RouteState)o;
	}
}

/// <summary>
/// Adapts a System.Action to Boo's ICallable; the arguments are ignored and the result is always
/// null.
/// </summary>
public class ActionCallable : ICallable
{
	private readonly System.Action action;

	public ActionCallable(System.Action action)
	{
		this.action = action;
	}

	public object Call(object[] args)
	{
		action();
		return null;
	}
}

public class AstarDrive : MonoBehaviour
{
	protected List actions;
	public Transform pathRenderer;
	protected BRigidBody rb;
	protected Transform pr;
	protected List ops = new List();
	protected RouteState target;
	protected double maxSpeed = 10;
	protected List path;
	

	public void Accelerate()
	{
		rb.velocity = (rb.rotation * Vector3.forward * 10);
	}
	
	public void Decelerate()
	{
		rb.velocity = (rb.rotation * Vector3.forward * 0);
	}
	
	public void SteerRight()
	{
		rb.angularVelocity = new Vector3(0, 10, 0);
	}
	
	public void SteerLeft()
	{
		rb.angularVelocity = new Vector3(0, -10, 0);
	}
	
	public void DoNothing()
	{}
	
	public ICallable CreateAction(ICallable[] fncs)
	{
		return new ActionCallable(DoNothing);
	}
	
	public void PerformAction(List action)
	{	
		foreach(ICallable a in action)
		{
			a.Call(new object[0]);
		}
		
		// Advances the simulation one fixed step after every callable has set velocity or spin.
		rb.Step(Time.fixedDeltaTime);
		
		//Instend of taking a Physics consistent action reapply magintue of velocity in
		//direction of rigidbody forward. makes A* easier
		rb.velocity = rb.rotation * Vector3.forward * rb.velocity.magnitude;
	}
	
	public List InitActions()
	{		
		// Nine combinations; each one's index is also the index of the neighbour it yields in
		// GetNeighbours.
		return new List(new object[]
			{	
				MakeActions(SteerRight),
				MakeActions(SteerLeft),
				MakeActions(Accelerate),
				MakeActions(Decelerate),
				MakeActions(SteerRight,Accelerate),
				MakeActions(SteerRight,Decelerate),
				MakeActions(SteerLeft,Accelerate),
				MakeActions(SteerLeft,Decelerate),
				MakeActions(DoNothing),
			}, true);
	}
	
	private static List MakeActions(params System.Action[] fncs)
	{
		List list = new List();
		foreach (System.Action f in fncs)
		{
			list.Add(new ActionCallable(f));
		}
		return list;
	}
	
	public void Start()
	{
		rb = new BRigidBody(gameObject);
		
		if (pr == null) pr = (Transform)Object.Instantiate(pathRenderer, new Vector3(0, 0, 0), Quaternion.identity);
		
		InitPathing();
	}
	
	public void Update()
	{
		ops = new List();
		
		foreach(object o in Astar.openset.Keys)
		{
			ops.Add(((RouteState)Astar.openset[o]).position);
		}
		
		DrawPath(ops);
		
		// The path is drawn after the open set, so once it is found its positions are the last
		// handed to the mesher in each frame.
		if (Astar.path.Count > 0)
		{
			List posList = new List();
			
			foreach(object o in Astar.path)
			{
				RouteState rs = (RouteState)o;
				posList.Add(rs.position);
			}
			
			DrawPath(posList);
		}
	}
	
	public void InitPathing()
	{
		actions = InitActions();
				
		// The goal sits at (100, 0, 100) with zero velocity; reaching it only needs position and
		// velocity within RouteState's tolerance.
		target = new RouteState(new Vector3(100, 0, 100),0,0,new Vector3(0,0,0));
		rb = new BRigidBody(gameObject);
		
		StartSearch();
	}
	
	/// <summary>
	/// Puts the body back in the state's position, velocity, spin and heading.
	/// </summary>
	public void InitFromRouteState(RouteState routeState)
	{
		rb.position = routeState.GetPosition();
		rb.velocity = routeState.velocity;
		rb.angularVelocity.y = (float)routeState.r;
		rb.rotation = Quaternion.Euler(0, routeState.GetAngle(), 0);
	}
	
	public RouteState[] GetNeighbours(RouteState routeState)
	{
		// Each neighbour resets the shared body to the state before simulating, so results don't
		// compound; afterwards the body is left at the last action's outcome.
		RouteState[] neighbours = new RouteState[actions.Count];
		
		for(int i=0;i<actions.Count;i++)
		{
			InitFromRouteState(routeState);
			PerformAction((List)actions[i]);
			neighbours[i] = new RouteState(rb);
		}
		
		return neighbours;	
	}
	
	public float AstHeuristic(RouteState current, RouteState goal)
	{
		// Estimates the remaining steps at top speed. For example, 100 units at speed 10 with a
		// 0.02 s step gives 500, in the same units as the unit step cost.
		return (float)((goal.GetPosition() - current.GetPosition()).magnitude / maxSpeed / Time.fixedDeltaTime);
	}
	
	public float AstCoster(object current, object goal)
	{
		return 1;
	}
	
	public void StartSearch()
	{
		RouteState start = new RouteState(rb);
		// The lambdas cast AstarNode back to RouteState; AstCoster binds directly because its
		// object parameters accept nodes.
		StartCoroutine(Astar.Ast(
			start,
			target,
			(current, goal) => this.AstHeuristic((RouteState)current, (RouteState)goal),
			node => this.GetNeighbours((RouteState)node),
			this.AstCoster
		));
	}
	
	public void DrawPath(List positions)
	{	
		// Drawing is gated on the open-set list ops, not on positions.
		if (ops.Count > 0)
		{
            PathMesher pm = (PathMesher)pr.GetComponent(typeof(PathMesher));
            pm.ChangeMesh(positions, new List());
		}
	}
}
