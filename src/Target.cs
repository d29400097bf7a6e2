/*
 * Holds a fixed position given at construction and returns it unchanged.
 */
using UnityEngine;

[System.Serializable()]
public class Target : UnityEngine.Object
{
  protected Vector3 position;
  public Target(Vector3 p)
  {
    position = p;
  }

  public Vector3 GetPosition()
  {
    return position;
  }
}
