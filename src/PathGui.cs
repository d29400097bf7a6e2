/*
 * Turns mouse input on the selected ship into fire-order markers placed along that ship's path,
 * and fires those orders when the ship reaches them. Each frame Update first checks every marker
 * against the ship's position. Then, only for the selected ship, GuiTap snaps the cursor onto the
 * path held in positions and acts on the click: it opens an order's menu, places or removes a
 * marker, or, with Shift, asks AutoSteer for a new path and re-snaps the markers onto it. GuiTap
 * and RepositionIgnites both write the fields pathPosition and pathDirection as shared scratch
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PathGui : MonoBehaviour
{
    /// <summary>
    /// Last cursor point projected onto the path, and the direction of the segment it was projected
    /// onto.
    /// </summary>
    protected Vector3 pathPosition;
    protected Vector3 pathDirection;
    /// <summary>
    /// GuiTap sets this only when the cursor is within 1.1 units of a path point whose index is
    /// above killIndex; a left click places a marker only while it is true.
    /// </summary>
    protected bool validPathPosition = false;

    /// <summary>
    /// Path points as Vector3 values. GuiTap and RepositionIgnites search this list for the nearest
    /// points.
    /// </summary>
    public Boo.Lang.List positions = new Boo.Lang.List();
    public Transform[] IgniteMarkerPrefabs;
    public Transform orderPrefab;

    /// <summary>
    /// Live marker Transforms for this ship. Entries are removed and destroyed when the ship
    /// reaches them or when they are right-clicked, and destroyed when this component is destroyed.
    /// </summary>
    protected Boo.Lang.List igniteMarkers = new Boo.Lang.List();
    public Transform IgniteMarker;

    protected TargetList targeting;
    public string[] fireKeys;
    public WeaponTypes weaponType = WeaponTypes.FlakHeadMissile;
    /// <summary>
    /// Counts the current element while GuiTap scans positions.
    /// </summary>
    protected int positionIndex;

    protected OrderRole lastOrderRole = OrderRole.WarHeadLaunch;
    public string opponent;
    /// <summary>
    /// Only path indices above this value are accepted for new markers, so -1 accepts every index.
    /// </summary>
    public int killIndex = -1;

    public void Start()
    {
        targeting = (TargetList)this.GetComponent(typeof(TargetList));
    }

    /// <summary>
    /// Steps through the enum by integer value and wraps to 0 after the last one. Example: with
    /// three values, 2 becomes 3 and wraps to 0. The cast matches the enum order only while its
    /// values run from 0 without gaps.
    /// </summary>
    public void ChangeWeaponType()
    {
        var weaponInt = (int)weaponType;

        weaponInt++;
        if (weaponInt >= System.Enum.GetValues(typeof(WeaponTypes)).Length) weaponInt = 0;

        weaponType = (WeaponTypes)weaponInt;
    }

    public void Update()
    {
        // Markers are checked every frame, even when the ship is not selected, so orders still
        // fire for unselected ships.
        Ignites();

        // Only process input if this ship is currently selected.
        if (Selector.selected == transform)
            GuiTap();

        if (Input.GetKeyDown(KeyCode.Z))
            ChangeWeaponType();
    }

    public void GuiTap()
    {
        // The path ignores input while another GUI element reports itself busy.
        if(GUIMaster.Instance.IsBusy()) return;
        
        var ray = Camera.main.ScreenPointToRay( Input.mousePosition );
        float distance;
        // The cursor ray is intersected with the interface's ground plane, and that hit point is
        // what gets compared with the path.
        VideoMainInterface.Instance.GetPlane().Raycast(ray, out distance);
        
        var position = ray.GetPoint(distance);
        float nearestDistance = Mathf.Infinity;
        float backupDistance = Mathf.Infinity;
        positionIndex = 0;
        
        int nearestIndex = 0;
        int index = 0;
        
        RaycastHit rayHit = new RaycastHit();
        // A separate physics raycast finds any collider under the cursor, such as an existing
        // marker.
        bool hit = Physics.Raycast(ray, out rayHit);
        
        // After the scan, index holds the closest point and nearestIndex the point that was
        // closest before it. Example: distances 5, 3, 4, 1 improve at 0, 1 and 3, ending with
        // index 3 and nearestIndex 1. If the first point is the nearest, both are 0.
        foreach (Vector3 p in positions)
        {
            var distanceFromPath = Vector3.Distance(p, position);
            if (distanceFromPath < nearestDistance)
            {
                backupDistance = nearestDistance;
                nearestDistance = distanceFromPath;

                nearestIndex = index;
                index = positionIndex;
                
            }
            positionIndex++;
        }
        
        // When both indices are equal, p2 - p1 is zero, its normalized form is zero, and
        // pathPosition falls back to p1.
        if(nearestDistance < 1.1 && index > killIndex) {
            var p1 = (Vector3)positions[index];
            var p2 = (Vector3)positions[nearestIndex];
            
            pathDirection = p2 - p1;
            // Projects the cursor onto the line through p1 and p2.
            var l = Vector3.Dot((p2 - p1).normalized, position - p1);
            pathPosition = (p2- p1).normalized * l + p1;
            validPathPosition = true;
            
            VideoMainInterface.Instance.ActivateFirePotential(pathPosition, true);
        }
        else {
            VideoMainInterface.Instance.ActivateFirePotential(pathPosition, false);
            validPathPosition = false;
        }
        
        if(hit) {
            // Hovering over a fire-order marker switches the indicator to remove mode. A right
            // click then takes the marker out of igniteMarkers before destroying it, so Ignites
            // never reaches a destroyed entry.
            if(rayHit.transform.gameObject.GetComponent(typeof(FireOrderMarker))) {
                VideoMainInterface.Instance.ActivateFirePotential(pathPosition, true);
                VideoMainInterface.Instance.SetFirePotentialMode(PathMode.Remove);
                if (Input.GetMouseButtonDown(1)) {
                    igniteMarkers.Remove(rayHit.transform);
                    Destroy(rayHit.transform.gameObject);
                }
            }
            else
            VideoMainInterface.Instance.SetFirePotentialMode(PathMode.Add);
        }
        else
        VideoMainInterface.Instance.SetFirePotentialMode(PathMode.Add);
        
        // Left-click priority: anything hit opens its order menu; otherwise a valid path position
        // places a marker; otherwise Shift plus left click requests a new path.
        if(Input.GetMouseButtonDown(0) && hit != false) {
            OrderGUI(rayHit.transform);
        } else
        if(validPathPosition) {
            
            if(!hit && Input.GetMouseButtonDown(0)) {
                CreateIgniteMarker(pathPosition, pathDirection);
            }
        } else
        if(Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftShift)==true) {
            // A new path is requested through the cursor point, and the existing markers are then
            // snapped back onto the nearest segments.
            var steer = (AutoSteer)this.GetComponent(typeof(AutoSteer));
            steer.CreatePath(position);
            RepositionIgnites();
        }
    }

    public void OrderGUI(Transform t)
    {
        Order order = (Order) t.gameObject.GetComponent(typeof(Order));
        if(order) {
            OrderHud.Instance.Activate(Input.mousePosition, order);
        }
    }

    public void RepositionIgnites()
    {
        // For each marker, p1 becomes the latest nearer point and p2 the one before it. If the
        // very first point is nearest, p2 is the second point.
        foreach(Transform ignite in igniteMarkers) {
        
            var nearestDistance = Mathf.Infinity;
            var p1 = positions.Count > 1 ? (Vector3)positions[1] : new Vector3();
            var p2 = new Vector3();

            foreach(Vector3 p in positions) {
                var distanceFromPath = Vector3.Distance(ignite.position, p);
                if(distanceFromPath < nearestDistance) {
                    p2 = p1;
                    p1 = p;
                    nearestDistance = distanceFromPath;
                }
            }
        
            // Projects the marker onto the line through p1 and p2. It gets the same orientation as
            // a new marker: forward points up and its up axis runs along the segment.
            pathDirection = p2 - p1;
            var l = Vector3.Dot(pathDirection.normalized, ignite.position - p1);
            pathPosition = pathDirection.normalized * l + p1;

            ignite.position = pathPosition;
            ignite.rotation = Quaternion.LookRotation(Vector3.up, pathDirection);
        }
    }

    /// <summary>
    /// Draws a horizontal debug circle of radius r around p by joining each one-degree point to the
    /// previous one. isSecond skips the first point, which has nothing to join to.
    /// </summary>
    public void DrawCircle(Vector3 p, float r, Color c)
    {
        var isSecond = false;
        var oldV = new Vector3();
        for(int i = 0; i < 360; i=i+1) {

            float x = Mathf.Sin(Mathf.Deg2Rad*i)*r;
            float z = Mathf.Cos(Mathf.Deg2Rad*i)*r;

            var newV = new Vector3(x, 0, z) + p;
            if(isSecond) {
                Debug.DrawLine(newV, oldV, c);
            }

            oldV = newV;
            isSecond = true;
        }
    }

    public void CreateIgniteMarker(Vector3 pathPosition, Vector3 direction)
    {
        // When no markers exist yet, the first one placed also opens the ship's hatch if it is
        // closed.
        if(igniteMarkers.Count==0) {
            DemoShip ds = (DemoShip) GetComponent(typeof(DemoShip));
            if(ds.hatchState == eHatchState.Closed)
            ds.DemoHatchToggle();
        }
        
        Transform instance = (Transform)Instantiate(orderPrefab, pathPosition, Quaternion.LookRotation(Vector3.up, direction) );
        
        Order order = (Order)instance.GetComponent(typeof(Order));
        // Every new marker gets lastOrderRole, which starts as WarHeadLaunch.
        order.SetRole(lastOrderRole);
        
        // The order menu opens only if the left button is still held after a short delay.
        DeferredOrderGUI(instance);
        igniteMarkers.Add(instance);
    }
    
    public void DeferredOrderGUI(object t)
    {
        IEnumerator func()
        {
            // Real time is used so that the 0.1 s wait is not scaled by Time.timeScale. Releasing
            // the button within that window cancels the menu, so a quick click only places the
            // marker.
            var timer = .1 + Time.realtimeSinceStartup;
            
            while(timer > Time.realtimeSinceStartup) {
                if(Input.GetMouseButtonUp(0))
                yield break;
                
                yield return null;
            }
            
            OrderGUI((Transform)t);
        }
        StartCoroutine(func());
    }

    public void OnSelect()
    {
        foreach(Transform ignite in igniteMarkers) {
            ignite.active = true;
        }
    }

    public void OnDeselect()
    {
        foreach(Transform ignite in igniteMarkers) {
            ignite.active = false;
        }
    }

    /// <summary>
    /// Fires every marker that the ship has come within 1 unit of, measured from the ship's
    /// position flattened to y = 0.
    /// </summary>
    public void Ignites()
    {
        var toBeRemoved = new Boo.Lang.List();
        foreach(Transform ignite in igniteMarkers) {
            var position = transform.position;
            position.y = 0;
            
            var distanceFromPath = Vector3.Distance(ignite.position, position);
            if(distanceFromPath < 1) {
                toBeRemoved.Add(ignite);

                PerformOrder(ignite);
            }
        }

        // Removal happens in a second pass so that igniteMarkers is not changed while it is being
        // enumerated.
        foreach(Transform t in toBeRemoved) {
            igniteMarkers.Remove(t);
            Destroy(t.gameObject);
        }
    }

    public void Deactivation()
    {
        foreach(Transform ignite in igniteMarkers)
        {
            ignite.active=false;
        }
        this.active = false;
    }

    public void HatchTogPG()
    {
        DemoShip ds = (DemoShip) GetComponent(typeof(DemoShip));
        if(ds.hatchState == eHatchState.Closed)
        ds.DemoHatchToggle();
    }
    public void SetPositions(Boo.Lang.List _positions, float y)
    {
        // The caller's list object itself is stored, so later changes to it are seen here.
        positions = _positions;
    }

    public void OnDestroy()
    {
        // Unity's null check skips markers whose GameObjects are already gone.
        foreach(Transform ignite in igniteMarkers) {
            if(ignite)
            Destroy(ignite.gameObject);
        }
    }

    public void PerformOrder(Transform t)
    {
        FireOrderMarker fo = (FireOrderMarker)t.GetComponent(typeof(FireOrderMarker));
        // Only markers that OnSelect left active are collapsed. Every reached marker is still
        // handed to the ship's OrderInterpreter.
        if(t.active)
        fo.Collapse();
        
        
        OrderInterpreter orderInterpreter = (OrderInterpreter)(transform.GetComponent(typeof(OrderInterpreter)));
        orderInterpreter.Interpret(t);
    }

}
