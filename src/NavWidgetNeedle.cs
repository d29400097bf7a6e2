/*
 * Turns a draggable needle into NavWidget settings: its local z, clamped to 1–5, sets power, and
 * the direction its parent is turned to face sets steering. A LineRenderer links parent and
 * needle.
 */
using UnityEngine;


[System.Serializable]
public class NavWidgetNeedle : SpaceWidget
{
    protected NavWidget navWidgetScript;

    protected int maxVisibleZ = 5;
    protected int minVisibleZ = 1;
    public Transform navWidgetRoot;

    public override void Start()
    {
        navWidgetScript = (NavWidget)navWidgetRoot.GetComponent(typeof(NavWidget));
    }

	public override void Update ()
    {
        base.Update();
        if(positionChanged)
        {
            transform.position = planePosition;

            //Limit transform z-position to within maxVisibleZ and minVisibleZ
            float realPosition = transform.localPosition.z;
            float truePosition = Mathf.Max(minVisibleZ, Mathf.Min(maxVisibleZ, realPosition));
            transform.localPosition = new Vector3(0,0,truePosition);

            double slope = 0.5 * (maxVisibleZ - minVisibleZ);
            // slope is 2, so a z of 1, 3 or 5 gives a power of -1, 0 or 1.
            navWidgetScript.power = (truePosition - minVisibleZ - slope) / slope;


            //pointy part
            transform.parent.LookAt(planePosition);
            // Steering is the needle's world Euler angles after the parent has turned.
            navWidgetScript.steering = transform.rotation.eulerAngles;
        }
        
        SetLine();
	}
	
    public void SetLine()
    {
        LineRenderer line = (LineRenderer)GetComponent(typeof(LineRenderer));
        
        line.SetPosition(1, transform.position);

        //Begin the line at the more insulated position d of its parent
        Vector3 discretePoint = (transform.parent.position) + ((transform.position - transform.parent.position).normalized);
        line.SetPosition(0, discretePoint);
    }
}
