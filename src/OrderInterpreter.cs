/*
 * Turns an Order component into an action. Launch and plasma roles go to the TargetList on the
 * same object. EWar size roles go through the static EwarDisk.SetDiskSize, and move roles go to
 * the Selector. Start caches these components and the first child carrying an EwarDisk. The
 * getters report defaults when no disk was found.
 */
using UnityEngine;
using System;


[Serializable]
public class OrderInterpreter : MonoBehaviour {

    protected TargetList targetList;
    protected EwarDisk ewar;
    protected Selector selector;

    public OrderInterpreter() {
    }

	public void Start () {
        targetList = (TargetList)GetComponent(typeof (TargetList));

        foreach(Transform t in transform)
        {
            EwarDisk disk = (EwarDisk)t.GetComponent(typeof (EwarDisk));

            // Stops at the first child that has a disk; any later disks are ignored.
            if(disk)
            {
                ewar = disk;
                break;
            }
        }

        selector = (Selector)GetComponent(typeof (Selector));
	}
	
	// Update is called once per frame
	public void Update () {
	}

    public void Interpret(Transform t) {

        Order o = (Order)t.GetComponent(typeof (Order));

        if(!o)
            return;

        OrderRole r = o.Role;

        // Each role is tested separately, and a role not listed here does nothing.
        if(r == OrderRole.LaserHeadLaunch)
            FireMissile(WeaponTypes.LaserHeadMissile);
        if(r == OrderRole.WarHeadLaunch)
            FireMissile(WeaponTypes.WarHeadMissile);
        if(r == OrderRole.FlakHeadLaunch)
            FireMissile(WeaponTypes.FlakHeadMissile);
        if(r == OrderRole.PlasmaFire)
            FirePlasma();
        if(r == OrderRole.EWarSize0)
            EWarResize(0);
        if(r == OrderRole.EWarSize1)
            EWarResize(1);
        if(r == OrderRole.EWarSize2)
            EWarResize(2);
        if(r == OrderRole.MoveUp)
            selector.UpLevel();
        if(r == OrderRole.MoveDown)
            selector.DownLevel();

    }

    public void FireMissile(WeaponTypes weaponType) {
        targetList.ExternalLaunchMissiles(weaponType);
    }

    public void FirePlasma() {
        targetList.FirePlasma();
    }

    /// <summary>
    /// The cached disk only gates the call. The static method resizes every registered selected
    /// disk, not just this one.
    /// </summary>
    public void EWarResize(int i) {
        if(ewar)
        EwarDisk.SetDiskSize(i);
    }

    public int GetEWarSizeIndex() {
        // Reports index 0 and visible when there is no disk.
        return (ewar == null) ? 0 : ewar.currentSizeIndex;
    }

    public bool GetEWarVisible() {
        return (ewar == null) || !ewar.hidden;
    }

    public WeaponTypes GetMissileType() {
        return targetList.missileType;
    }
}
