/*
 * Plans a ship path through a list of control points and plays it back. Calc simulates steering in
 * fixed 0.03 steps from the ship's current position and records each step as a sample. Plot hands
 * the samples to the LineRenderer, and Update moves the ship along them at maxSpeed units per
 * second. Only AddVisibleControlPoint triggers a replan.
 */
using UnityEngine;

[System.Serializable()]
public class SteerShip : MonoBehaviour
{
  Boo.Lang.List controlPoints = new Boo.Lang.List();
  Boo.Lang.List subPoints = new Boo.Lang.List();
  Vector3 velocity = new Vector3(0, 0, 0);
  Vector3 target = new Vector3(0, 0, 0);
  protected int maxSpeed = 3;
  protected double maxAcceleration = 1;
  double fixedTimestep = 0.03;
  int currentPosition = 0;

  public void Start()
  {
  }

  public void AddControlPoint(Vector3 point) 
  {
    controlPoints.Add(point);
  }

  /// <summary>
  /// Clears the samples and re-simulates from the ship's current position and stored velocity, so
  /// earlier points are recomputed too; the ship starts again at the first new sample.
  /// </summary>
  public void AddVisibleControlPoint(Vector3 p)
  {
    controlPoints.Add(p);
    subPoints.Clear();
    currentPosition = 0;

    Calc();
    Plot();
  }

  public Vector3 CalcNewVelocity(Vector3 position, Vector3 velocity, Vector3 target)
  {
    Vector3 direction = target - position;
    Vector3 normDirection = direction.normalized;
    Vector3 maxVelocity = normDirection * maxSpeed;
    Vector3 direction2 = maxVelocity - velocity;
    Vector3 acceleration;

    // The acceleration ends up exactly maxAcceleration long in the direction of the desired
    // velocity, or zero when the velocity already matches it.
    acceleration = Vector3.ClampMagnitude(direction2, (float)maxAcceleration);
    if(acceleration.magnitude > 0)
    {
      acceleration.Normalize();
      acceleration *= (float)maxAcceleration;
    }

    Vector3 newVelocity = velocity + acceleration * (float)fixedTimestep;
    // More than 10 units from the target, the velocity may swing up to 3 radians per step; closer
    // in, only 0.1 radians.
    if(direction.magnitude > 10)
      newVelocity = Vector3.RotateTowards(velocity, maxVelocity, 3, maxSpeed);
    else
      newVelocity = Vector3.RotateTowards(velocity, maxVelocity, 0.1f, maxSpeed);

    return Vector3.ClampMagnitude(newVelocity, (float)maxSpeed);
  }

  public void Calc() 
  {
    Vector3 newVelocity = velocity;
    Vector3 kinematicPosition = transform.position;

    int i = 0;
    foreach(Vector3 target in controlPoints)
    {
      do
      {
        newVelocity = CalcNewVelocity(kinematicPosition, newVelocity, target);
        kinematicPosition = kinematicPosition + newVelocity * (float)fixedTimestep;

        // i counts steps across all control points, so at most 10000 samples are added and the
        // rest of the path is dropped.
        if(++i > 10000)
          return;

        subPoints.Add(kinematicPosition);
      } 
      while((kinematicPosition - target).magnitude >= 0.1);
    }
  }

  public void Plot() 
  {
    LineRenderer lr =  GetComponent(typeof(LineRenderer)) as LineRenderer;
    lr.SetVertexCount(subPoints.Count);
    int i = 0;
    foreach(Vector3 pt in subPoints)
    {
      lr.SetPosition(i++, pt);
    }
  }

  public void Update()
  {
    float deltaTime = Time.deltaTime;
    // This also sets the speed used by later Calc runs, so after the first frame they plan with 10
    // rather than 3.
    maxSpeed = 10;
    float remainingDistance = deltaTime*maxSpeed;
    while(remainingDistance > 0)
    {
      if(currentPosition < subPoints.Count)
      {
        Vector3 target = (Vector3)subPoints[currentPosition];
        transform.LookAt(target);
        Vector3 direction = target - transform.position;
        // Example: a deltaTime of 0.02 gives 0.2 units; a sample 0.15 away is reached, leaving
        // 0.05 units to move toward the next sample.
        if(direction.magnitude < remainingDistance)
        {
          transform.position = target;
          remainingDistance -= direction.magnitude;
          currentPosition++;
        }
        else if(direction.magnitude >= remainingDistance)
        {
          transform.position = transform.position + direction.normalized * remainingDistance;
          break;
        }
      }
      else
      {
        break;
      }
    }
  }
}
