/*
 * Treats each child as one grid level and exposes itself as a singleton. Start gathers the
 * children's Grid components in child order, colours them from colors by the same index and
 * activates the current level. The other methods read level heights and colours by that index.
 * GetColor blends the colours of the two levels bracketing a height.
 */
using UnityEngine;
using System;

[Serializable]
public class Grids : MonoBehaviour {

    /// <summary>
    /// Indexed in child order, the same order that colors and GetColor's counter use.
    /// </summary>
    protected Grid[] grids;
    [NonSerialized]
    protected static Grids me;
    public Color[] colors;
    protected int activeGrid;

    public Grids() {
    }

	public static Grids Instance { get {
        return me;
	} }
	
    public void Awake() {
        me = this;
    }

	public void Start () {
        grids = new Grid[transform.childCount];
        int n=0;
        foreach(Transform t in transform)
        {
            grids[n] = (Grid)t.GetComponent(typeof (Grid));
            // colors needs at least as many entries as there are children.
            grids[n].SetColor(colors[n]);
            ++n;
        }

        // Depends on GridCursor's Awake having already set its Instance.
        GridCursor.Instance.Init();

        grids[activeGrid].Activate();
	}

    /// <summary>
    /// Makes level i the active grid: it fades in and every other level fades out.
    /// </summary>
    public void Activate(int i) {
        activeGrid = i;
        for(int n=0; n<grids.Length; ++n)
        {
            if(n == activeGrid)
                grids[n].Activate();
            else
                grids[n].Deactivate();
        }
    }

	// Update is called once per frame
	public void Update () {
	}

    public Color GetColorAtIndex(int i) {
        print (i);
        return grids[i].color;
    }

    public Color GetColor(float y) {
        Transform lwmTransform = null;
        Transform upmTransform = null;
        int lwm = 0;
        int upm = 0;

        int count=0;
        foreach(Transform t in transform)
        {
            // lwmTransform ends as the lowest level at or above y, and upmTransform as the highest
            // level at or below y.
            if(t.position.y >= y 
               && ((lwmTransform == null) || (t.position.y < lwmTransform.position.y)))
            {
                lwmTransform = t;
                lwm = count;
            }
            if(t.position.y <= y
               && ((upmTransform == null) || (t.position.y > upmTransform.position.y)))
            {
                upmTransform = t;
                upm = count;
            }

            ++count;
        }

        Color c = new Color();
        if(lwmTransform == null && upmTransform == null)
        {
            // Only reached when there are no child levels.
            c = Color.red;
        }
        else if(lwmTransform == null)
            c = grids[upm].color;
        else if(upmTransform == null)
            c = grids[lwm].color;
        else
        {
            float lwmf = lwmTransform.position.y;
            float upmf = upmTransform.position.y;
            float elevation = y - lwmf;
            // Example with levels at 0 and 10 and y = 4: lwm is the level at 10, upm is the level
            // at 0, and lerp = (4 - 10) / (0 - 10) = 0.6. The result is therefore 60% of the way
            // towards the colour of level 0.
            float lerp = elevation / (upmf - lwmf);

            // NaN check. When y sits exactly on a level, both ends are the same transform and 0/0
            // gives NaN, so lerp becomes 1.
            if(!(lerp == lerp))
                lerp = 1.0f;
            c = Color.Lerp(grids[lwm].color, grids[upm].color, lerp);
        }

        // Alpha is forced to opaque whichever branch chose the colour.
        c.a = 1.0f;
        return c;
    }

    public float GetLevel(int index) {
        return grids[index].transform.position.y;
    }

    public int GetLevelCount() {
        // Counts children directly. This equals grids.Length once Start has run.
        return transform.childCount;
    }

    public float GetLevelY(int i) {
        return grids[i].transform.position.y;
    }

    public float GetActiveLevelY() {
        return GetLevelY(activeGrid);
    }

}
