/*
 * Keeps every live disk in a static list, added in Awake and removed in OnDestroy, so that static
 * methods can hide, resize or switch off all disks at once. Each disk scales itself uniformly to
 * one entry of its sizes array. Every frame it passes its scale and ground position to its
 * material. Size changes take effect only on disks whose selected flag was set by OnSelect. The
 * toggle key flips the renderers of the disk and its children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EwarDisk : MonoBehaviour {

    [NonSerialized]
    protected static List<object> disks = new List<object>();

    protected string toggleKey;
    public float[] sizes;
    public int currentSizeIndex;
    public bool hidden;
    protected bool selected;
    
    public EwarDisk()
    {
        toggleKey = "e";
    }

    public void Awake()
    {
        disks.Add(this);
    }
    
    public void OnDestroy()
    {
        disks.Remove(this);
    }

    public void Start()
    {
        SyncSize();
    }

    public void Update()
    {
        if(Input.GetKeyDown(toggleKey))
        {
            Hide(!hidden);
        }
    }

    public void Hide(bool b)
    {
        hidden = b;

        // Collects this object's own renderer as well as those of its children, so the whole disk
        // shows or hides together.
        Component[] comps = GetComponentsInChildren(typeof (Renderer));
        foreach (Renderer comp in comps)
        {
            comp.enabled = !b;
        }
    }

    public static void BigHide(bool b)
    {
        foreach(EwarDisk disk in disks)
        {
            disk.Hide(b);
        }
    }

    public void OnSelect()
    {
        selected = true;
    }

    public void OnDeselect()
    {
        selected = false;
    }

    /// <summary>
    /// Ignored unless the disk is selected. An index at or past the end of sizes falls back to 0.
    /// For example, with three sizes, i = 3 selects sizes[0].
    /// </summary>
    public void _SetDiskSize(int i)
    {
        if(selected)
        {
            currentSizeIndex = i;
            if(currentSizeIndex >= sizes.Length)
            {
                currentSizeIndex = 0;
            }

            SyncSize();
        }
    }

    public static void SetDiskSize(int i)
    {
        foreach(EwarDisk disk in disks)
        {
            // Every registered disk is switched on, but only the selected ones actually change
            // size in _SetDiskSize.
            disk.active = true;
            disk._SetDiskSize(i);
        }
    }
    
    public static void EWarOff()
    {
        foreach(EwarDisk disk in disks)
        {
            if(disk.selected)
            {
                disk.active = false;
            }
        }
    }
    
    public void LateUpdate()
    {
        // Runs after all Update calls, so the disk lies flat (90 degrees about x) whatever
        // rotation its parent has.
        transform.rotation = Quaternion.Euler(90, 0, 0);

        renderer.material.SetFloat("_PX", transform.position.x);
        renderer.material.SetFloat("_PY", transform.position.z);
    }

    public void CycleSelectedSize()
    {
        if(selected)
        {
            CycleDiskSize();
        }
    }
    
    public void CycleDiskSize()
    {
        // Only moves the index. The visible scale stays unchanged until SyncSize runs.
        ++currentSizeIndex;
        if(currentSizeIndex >= sizes.Length)
        {
            currentSizeIndex = 0;
        }

    }

    public void SyncSize()
    {
        // sizes must be non-empty. A size of 4 gives a scale of (4, 4, 4) and sets _PS to 4.
        float size = sizes[currentSizeIndex];

        transform.localScale = Vector3.one * size;

        renderer.material.SetFloat("_PS", transform.localScale.x);
    }
}
