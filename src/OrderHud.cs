/*
 * Shows a grid of order icons next to a screen point and, when the left mouse button is released,
 * applies the role of the hovered icon to a pending Order. Activate stores the order and the grid
 * origin, marks GUIMaster busy and enables the component. OnGUI then draws the grid and records
 * which icon is under the cursor. Update tracks the mouse and calls ActionEvent once the left
 * button is not held; ActionEvent releases GUIMaster and disables the component. Awake stores a
 * static reference that is exposed through Instance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

public delegate void MenuMode();
[Serializable]
public class OrderIcon
{
    public Texture icon;
    public OrderRole role;
    public Texture texture;
}

[Serializable]
public class OrderHud : MonoBehaviour
{
    public OrderIcon[] icons;
    [NonSerialized]
    protected static OrderHud me;
    public Vector2 offset;
    protected Vector2 origin;
    public Texture highlight;
    protected Vector2 mp;
    protected Order order;
    protected bool overButton;
    protected int buttonIndex;

    public OrderHud()
    {
        mp = Vector2.zero;
    }

    public static OrderHud Instance
    {
        get
        {
            return me;
        }
    }

    public void Awake()
    {
        me = this;
        // The component starts disabled, so nothing is drawn until Activate is called.
        enabled = false;
        Order.BuildTextureDictionary(icons);
    }

    public void Start()
    {
    }

    public void Update()
    {
        mp = (Vector2) Input.mousePosition;
        // Input.mousePosition counts y from the bottom, while GUI counts from the top. On a screen
        // 1080 high, a mouse y of 100 becomes 980.
        mp.y = Screen.height - mp.y;
        if (! Input.GetMouseButton(0))
            ActionEvent(buttonIndex);
    }

    public void Activate(Vector2 position, Order _order)
    {
        GUIMaster.Instance.AddBusy();
        position.y = Screen.height - position.y;
        origin = position + offset;
        enabled = true;
        order = _order;
    }

    public void OnGUI()
    {
        int n = icons.Length;
        // The grid has floor(sqrt(n)) columns. For example, 10 icons give root 3.16 and 3 columns,
        // laid out as rows of 3, 3, 3 and 1. Each row's height is taken from the last icon drawn
        // in that row.
        float root = Mathf.Sqrt(n);
        int count = 0;
        float y = origin.y;
        overButton = false;
        Texture icon = null;
        while (count < n)
        {
            float x = origin.x;
            int columns = (int) root;
            for (int i = 0; i < columns; i++)
            {
                if (count >= n)
                    break;
                icon = icons[count].icon;
                Rect rect = new Rect(x, y, icon.width, icon.height);
                GUI.DrawTexture(rect, icon, ScaleMode.ScaleToFit, true, 0f);
                if (rect.Contains(mp))
                {
                    GUI.DrawTexture(rect, highlight, ScaleMode.StretchToFill, true, 1f);
                    overButton = true;
                    buttonIndex = count;
                }
                count++;
                x += icon.width;
            }
            y += icon.height;
        }
    }

    public void ActionEvent(int index)
    {
        // On a release outside every icon the order is left unchanged, but the menu still closes.
        if (overButton)
        {
            OrderRole role = icons[index].role;
            order.SetRole(role);
        }
        GUIMaster.Instance.Bail();
        enabled = false;
    }
}
