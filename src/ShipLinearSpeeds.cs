/*
 * Spawns one instance of each prefab in a row along world x, starting at this object's position
 * and keeping the default rotation.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipLinearSpeeds : MonoBehaviour {

    public Transform orbitCentre;
    public Transform[] shipPrefabs;
    public float spacing;

    protected Transform[] ships;

    public ShipLinearSpeeds() {
    }


    public void Start () {
        Vector3 orbiterFlattened = orbitCentre.position;
        orbiterFlattened.y = transform.position.y;
        Vector3 difference = transform.position - orbiterFlattened;

        difference.Normalize();

        int index = 0;
        ships = new Transform[shipPrefabs.Length];
        foreach(Transform prefab in shipPrefabs)
        {
            // Offsets grow by spacing per prefab. With a spacing of 2, the ships sit at +0, +2 and
            // +4 along x.
            ships[index] = (Transform)Instantiate(prefab, transform.position + Vector3.right * spacing * index, Quaternion.identity);

            ++index;
        }
    }
    
	// Update is called once per frame
	public void Update () {
	}
}
