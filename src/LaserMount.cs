/*
 * Point-defence mount. On about 1% of unpaused frames it tries to lock a missile that targets this
 * mount's category and is within engagementRange. Paints.count on each missile is shared by all
 * mounts and counts how many of them have claimed it. When choosing, the mount prefers the
 * candidate with the lowest count. Once it has a target, the Laze coroutine draws a beam for one
 * second of game time and then destroys the missile.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class LaserMount : MonoBehaviour {

    protected LineRenderer lineRenderer;
    protected string category;
    public double arc;
    protected Transform target;
    protected double engagementRange;

    public LaserMount() {
        arc = Mathf.PI * 0.25;
        engagementRange = 20.0;
    }

    public void Start() {
        lineRenderer = (LineRenderer)(GetComponent(typeof(LineRenderer)));
        // Two vertices: the mount at index 0 and the target at index 1.
        lineRenderer.SetVertexCount(2);
    }

    public void Update() {
        // A timeScale near zero counts as paused. Otherwise the random check gives roughly one
        // acquisition attempt per hundred frames.
        if(!(Time.timeScale <= 0.00001) && (UnityEngine.Random.value) < 0.01)
        TargetAcquire();
    }

    public IEnumerator Laze() {
        lineRenderer.enabled = true;
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, target.position);
        // Counts down with deltaTime, so the one-second beam does not progress while the game is
        // paused.
        double time = 1;
        while(time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            lineRenderer.SetPosition(0, transform.position);
            // Ends the beam early if the missile was destroyed elsewhere.
            if(!target)
            {
                break;
            }
            lineRenderer.SetPosition(1, target.position);
        }
        // Holds the beam visible until the game is unpaused before finishing.
        while(Time.timeScale < 0.0001)
        yield return null;
        lineRenderer.enabled = false;
        if(target)
        (((Missile)(target.GetComponent(typeof(Missile))))).GeneralDestruct();
        target = null;
    }

    public void TargetAcquire() {
        // Retargets only when there is no target, or when the current target is also claimed by
        // another mount. The decrement releases this mount's claim first.
        if(!target || target.GetComponent<Paints>().count > 1 )
        {
            if(target)
            target.GetComponent<Paints>().count--;
            if(Missiles.me) {
                foreach(Transform currentTransform in Missiles.me)
                {
                    Missile missile = ((Missile)currentTransform.GetComponent(typeof(Missile)));
                    if(HasUsAsTarget(missile))
                    {
                        Vector3 v = currentTransform.position - transform.position;

                        // Strictly inside the range: a missile exactly 20 units away is skipped.
                        if(!(v.magnitude >= engagementRange))
                        {
                            if(target) // Handle targeting
                            {
                                // Switches to a less-contested missile. For example, a current
                                // count of 2 and a candidate count of 0 makes the mount switch to
                                // the candidate.
                                if(target.GetComponent<Paints>().count > currentTransform.GetComponent<Paints>().count)
                                    target = currentTransform;
                            }
                            else
                                target = currentTransform;
                        }
                    }
                }
            }
            if(target)
            {
                // Registers this mount's claim so that other mounts see the missile as contested.
                target.GetComponent<Paints>().count++;
                StartCoroutine(Laze());
            }
        }
    }

    public void SetCategory(object _category) {
        category = ((string)(_category));
    }

    public bool HasUsAsTarget(Missile m) {
        return m.IsValidTargetCategory(category);
    }
}
