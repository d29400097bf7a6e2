/*
 * Maps order roles to textures in a static table and gives each order the texture for its role.
 * BuildTextureDictionary must run before any SetRole call, or the table is null.
 */
using System;
using UnityEngine;


[Serializable]
public class OrderTexturePair {
    public Texture texture;
    public OrderRole role;
}

[Serializable]
public class Order : MonoBehaviour {
    [NonSerialized]
    protected static Texture[] textureDictionary;
    protected OrderRole role;

    public Order() {
    }

    public static void BuildTextureDictionary(OrderIcon[] info) {
        // The table has one slot per entry and is indexed by the role's integer value. Roles must
        // therefore fall in 0..Length-1, and a duplicate role overwrites the earlier texture.
        textureDictionary = new Texture[info.Length];

        foreach(OrderIcon oti in info)
        {
            print(oti.role);
            textureDictionary[(int)oti.role] = oti.texture;
        }
    }

	public void Start () {}
	public void Update () {}
    public OrderRole Role {get{return role;}}
    public void SetRole(OrderRole _role) {
        role = _role;
        print(role);

        Texture t = textureDictionary[(int)role];

        // Only the children's materials are changed, not this object's own renderer.
        foreach(Transform trans in transform)
        {
            trans.renderer.material.SetTexture("_MainTex", t);
        }
    }
}
