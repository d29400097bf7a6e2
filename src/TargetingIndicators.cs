/*
 * Handles ship targeting. TargetList toggles targets with right clicks, gives each a Reticule, and
 * registers the targets and their subtargets in the shared Targets registry under this ship's
 * instance id. It fires plasma cannons or a registered launch function at either that id or the
 * opponent's category. Reticule draws a line from the owner's rim to the target's rim, and
 * FireOrderMarker runs a grow-then-shrink-and-fade animation before destroying itself.
 * CallableAction wraps Action<T> as a Boo ICallable, so callbacks can be passed to children
 * through BroadcastMessage. TargetList.Start must run before any target is added, because it
 * creates strId and the registry entry.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

public class CallableAction<T> : ICallable
{
    private readonly Action<T> action;

    public CallableAction(Action<T> action)
    {
        this.action = action;
    }

    /// <summary>
    /// Only args[0] is used, cast to T; any further arguments are ignored. It always returns null.
    /// </summary>
    public object Call(object[] args)
    {
        action((T) args[0]);
        return null;
    }
}

[Serializable]
public class FireOrderMarker : MonoBehaviour
{
    public double radius;
    protected LineRenderer line;
    public Color color;
    public WeaponTypes weaponType;

    public FireOrderMarker()
    {
        radius = 1;
    }

    public void ResizeEvent()
    {
        // Scales uniformly, so a radius of 1 keeps the prefab's size.
        transform.localScale = Vector3.one * (float) radius;
    }

    public void Start()
    {
        ResizeEvent();
    }

    /// <summary>
    /// The first phase grows the marker to 1.2x over 0.1 s. The second phase shrinks it by 20% of
    /// that size over 0.2 s while fading alpha to 0. For example, radius 1 goes to 1.2, then to
    /// 0.96, and the object is then destroyed.
    /// </summary>
    public IEnumerator _Collapse()
    {
        double maxTime = 0.1;
        double time = maxTime;
        double startRadius = radius;
        while (time > 0)
        {
            time -= Time.deltaTime;
            radius = startRadius * (1 + (0.2 * (1 - (time / maxTime))));
            ResizeEvent();
            yield return null;
        }
        maxTime *= 2;
        time = maxTime;
        startRadius = radius;
        while (time > 0)
        {
            time -= Time.deltaTime;
            radius = startRadius * (1 - (0.2 * (1 - (time / maxTime))));
            ResizeEvent();
            color.a = (float) (time / maxTime);
            foreach (Transform child in transform)
            {
                // Each child's material gets the faded tint through the shader's "_TintColor"
                // property.
                child.renderer.material.SetColor("_TintColor", color);
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    public void Collapse()
    {
        StartCoroutine(_Collapse());
    }

    public void Update()
    {
    }
}

[Serializable]
public class Reticule : MonoBehaviour
{
    /// <summary>
    /// The distance from the owner's center at which the line starts. It is replaced by the owner's
    /// GuiInfo radius whenever one is found.
    /// </summary>
    public double ownerRadius;
    protected double radius;
    public Transform target;
    public Transform owner;
    protected LineRenderer line;

    public Reticule()
    {
        ownerRadius = 5;
        radius = 10;
    }

    public void ResizeEvent()
    {
        renderer.material.SetFloat("_Radius", (float) radius);
        GuiInfo info = (GuiInfo) owner.GetComponent(typeof(GuiInfo));
        if (info)
            ownerRadius = info.radius;
        // The scale of 2 * radius + 1 covers the target's diameter plus a margin. For example,
        // radius 10 gives a scale of 21.
        transform.localScale = Vector3.one * (float) ((radius * 2) + 1);
    }

    public void Start()
    {
        // Uses the target's GuiInfo radius if it has one, otherwise half its x scale plus 1. For
        // example, an x scale of 8 gives a radius of 5.
        GuiInfo info = (GuiInfo) target.GetComponent(typeof(GuiInfo));
        if (info)
            radius = info.radius;
        else
            radius = (target.localScale.x * 0.5) + 1;
        ResizeEvent();
        line = (LineRenderer) GetComponent(typeof(LineRenderer));
    }

    public void Update()
    {
        // Unity's null check makes this false once the owner is destroyed, and the reticule then
        // removes itself.
        if (owner)
        {
            transform.position = target.position;
            Vector3 diff = transform.position - owner.position;
            // The direction is flattened to the horizontal plane before normalizing. If the target
            // is straight above the owner, the direction is zero and both line ends sit at the two
            // centers.
            diff.y = 0;
            Vector3 norm = diff.normalized;
            Vector3 rim = transform.position - (norm * (float) radius);
            Vector3 origin = owner.position + (norm * (float) ownerRadius);
            line.SetPosition(1, rim);
            line.SetPosition(0, origin);
        }
        else
            Destroy(gameObject);
    }
}

[Serializable]
public class RootTarget
{
    public Transform reticule;
    public LineRenderer line;

    public RootTarget(Transform _reticule)
    {
        reticule = _reticule;
        line = (LineRenderer) reticule.GetComponent(typeof(LineRenderer));
    }
}

[Serializable]
public class TargetList : MonoBehaviour
{
    protected List targetList;
    /// <summary>
    /// Transforms reported by children through SubTargetCollect. Other TargetLists read this to add
    /// or remove them along with this ship.
    /// </summary>
    protected List mySubtargets;
    public string opponent;
    protected string strId;
    public WeaponTypes missileType;
    protected ICallable LaunchFn;
    protected PlasmaCannon[] cannon;
    /// <summary>
    /// Maps each target Transform to its RootTarget. A key being present means this ship has that
    /// target selected.
    /// </summary>
    protected Hash rootTargets;
    public LayerMask layerMask;
    public Transform reticulePrefab;
    protected bool selected;

    public TargetList()
    {
        targetList = new List();
        mySubtargets = new List();
        missileType = WeaponTypes.WarHeadMissile;
        rootTargets = new Hash();
    }

    public void FireControlRegister(ICallable f)
    {
        LaunchFn = f;
    }

    public void Start()
    {
        Component[] temp = GetComponentsInChildren(typeof(PlasmaCannon));
        cannon = new PlasmaCannon[temp.Length];
        int count = 0;
        foreach (Component c in temp)
        {
            cannon[count] = (PlasmaCannon) c;
            count++;
        }
        // Children that handle these messages get callbacks. A child that calls the first one sets
        // LaunchFn, and the last such call wins.
        BroadcastMessage("RegisterFireControl", new CallableAction<ICallable>(FireControlRegister));
        BroadcastMessage("SubTargetCollect", new CallableAction<Transform>(CollectSubtarget));
        // strId is this ship's category key in Targets and is used as the firing category when
        // targets exist.
        strId = GetInstanceID().ToString();
        Targets.Instance().targets[strId] = new List();
    }

    public void CollectSubtarget(Transform t)
    {
        mySubtargets.Add(t);
    }

    public static TargetList Selected
    {
        get
        {
            return (TargetList) Selector.selected.GetComponent(typeof(TargetList));
        }
    }

    public static void SelectedFire(WeaponTypes weapon)
    {
        TargetList list = (TargetList) Selector.selected.GetComponent(typeof(TargetList));
        list.ExternalLaunch(weapon);
    }

    public void Update()
    {
        if (selected)
        {
            if (Input.GetKeyDown("m"))
                ExternalLaunch(missileType);
            if (Input.GetKeyDown("n"))
                ExternalLaunch(WeaponTypes.Plasma);
            if (Input.GetKeyDown("c"))
                ClearTargets();
            if (Input.GetMouseButtonDown(1))
                ClickToAddTarget();
        }
    }

    public void AddTarget(Transform t)
    {
        // The root target is registered with TargetDestroyed, so its reticule is removed when it
        // dies. Subtargets are registered with no callback.
        TMAdd(t, new CallableAction<Transform>(TargetDestroyed));
        AddSubTargets(t);
        HighlightTarget(t);
    }

    public void AddSubTargets(Transform t)
    {
        TargetList li = (TargetList) t.GetComponent(typeof(TargetList));
        if (li)
        {
            foreach (Transform s in li.mySubtargets)
            {
                print("Adding subtarget");
                TMAdd(s, null);
            }
        }
    }

    public void ClearTargets()
    {
        foreach (RootTarget root in rootTargets.Values)
            Destroy(root.reticule.gameObject);
        // Removing from Targets, subtargets included, happens before the hash is replaced, since the
        // keys are still needed here; RemoveTarget changes the hash, so a copy of the keys is walked.
        foreach (Transform t in new List(rootTargets.Keys))
            RemoveTarget(t);
        rootTargets = new Hash();
    }

    public void RemoveTarget(Transform t)
    {
        // The Hash indexer gives null for a missing key, so a target with no reticule is only
        // removed from Targets.
        if ((RootTarget) rootTargets[t] != null)
        {
            Destroy(((RootTarget) rootTargets[t]).reticule.gameObject);
            rootTargets.Remove(t);
        }
        TMRemove(t);
        TargetList li = (TargetList) t.GetComponent(typeof(TargetList));
        if (li)
        {
            foreach (Transform s in li.mySubtargets)
                TMRemove(s);
        }
    }

    public void TargetDestroyed(Transform t)
    {
        // Unity's bool conversion is false once this component is destroyed, so a late callback
        // does nothing.
        if (this)
        {
            if ((RootTarget) rootTargets[t] != null)
            {
                Destroy(((RootTarget) rootTargets[t]).reticule.gameObject);
                rootTargets.Remove(t);
            }
        }
    }

    public void TMAdd(Transform t, ICallable ip)
    {
        Targets.Instance().AddTarget(strId, t, ip);
    }

    public void TMRemove(Transform t)
    {
        Targets.Instance().RemoveTarget(strId, t);
    }

    public bool HaveTargets()
    {
        int n = 0;
        // Counts only the keys that Boo's runtime converts to true.
        foreach (object x in rootTargets.Keys)
        {
            if (RuntimeServices.ToBool(x))
                n++;
        }
        return n > 0;
    }

    public void ExternalLaunch(WeaponTypes launchType)
    {
        // With targets selected, fire at this ship's own category; otherwise fire at the category
        // named in opponent.
        if (HaveTargets())
            TargetedLaunch(new List(new object[] {strId}, true), launchType);
        else
            TargetedLaunch(new List(new object[] {opponent}, true), launchType);
    }

    /// <summary>
    /// Makes the same category choice as ExternalLaunch, but always goes through LaunchFn, even for
    /// Plasma.
    /// </summary>
    public void ExternalLaunchMissiles(WeaponTypes launchType)
    {
        if (HaveTargets())
            LaunchFn.Call(new object[] {new List(new object[] {strId}, true), launchType});
        else
            LaunchFn.Call(new object[] {new List(new object[] {opponent}, true), launchType});
    }

    public void TargetedLaunch(List cats, WeaponTypes launchType)
    {
        // Plasma fires every child cannon; any other weapon type is passed, with the category
        // list, to the registered launch function.
        if (launchType == WeaponTypes.Plasma)
        {
            foreach (PlasmaCannon weapon in cannon)
                weapon.Fire(cats);
        }
        else
            LaunchFn.Call(new object[] {cats, launchType});
    }

    public void FirePlasma()
    {
        List cats = new List(new object[] {opponent}, true);
        if (HaveTargets())
            cats = new List(new object[] {strId}, true);
        foreach (PlasmaCannon weapon in cannon)
            weapon.Fire(cats);
    }

    public void ClickToAddTarget()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 1000f, (int) layerMask))
        {
            Transform ht = hit.transform;
            // Climbs to the topmost ancestor that is not under a "GroupRoot"-tagged parent, so
            // clicking any part of a ship selects the whole ship. Clicking the same ship again
            // removes it.
            while (ht.parent && ht.parent.tag != "GroupRoot")
                ht = ht.parent;
            if (RuntimeServices.ToBool(rootTargets[ht]))
                RemoveTarget(ht);
            else
                AddTarget(ht);
        }
    }

    public void HighlightTarget(Transform t)
    {
        Component[] rends = t.GetComponentsInChildren(typeof(Renderer));
        // The reticule is rotated 90 degrees about X so it lies flat. Its owner is this ship, so
        // its line starts here.
        Transform reticule = (Transform) UnityEngine.Object.Instantiate(this.reticulePrefab, t.position, Quaternion.Euler(90, 0, 0));
        Reticule sr = (Reticule) reticule.GetComponent(typeof(Reticule));
        sr.owner = transform;
        sr.target = t;
        rootTargets[t] = new RootTarget(reticule);
    }

    public void OnSelect()
    {
        selected = true;
        SetVisible(true);
    }

    public void OnDeselect()
    {
        selected = false;
        SetVisible(false);
    }

    public void SetVisible(bool b)
    {
        foreach (RootTarget root in rootTargets.Values)
        {
            // Reticules are shown only while this ship is selected.
            root.reticule.active = b;
        }
    }
}
