/*
 * Holds an inspector-assigned list of Transforms and has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrefabList : MonoBehaviour
{
    public List<Transform> list;

    public void Start()
    {}

    public void Update()
    {}

}
