/*
 * Lets an object be picked with the left mouse button and dragged across the horizontal plane
 * through the origin. Click sets clicked only when the physics ray hits this object's own
 * collider. While the button is held, Drag moves planePosition to where the mouse ray meets the
 * plane, and releasing the button clears clicked.
 */
using UnityEngine;

[System.Serializable()]
public class SpaceWidget : MonoBehaviour
{
  protected Plane plane = new Plane(new Vector3(0, 1, 0), new Vector3(0, 0, 0));
  protected Vector3 planePosition = new Vector3(0, 0, 0);
  protected bool positionChanged = true;
  protected bool clicked;

  public virtual void Start()
  {
  }

  public virtual void Update()
  {
    if(Input.GetMouseButtonDown(0))
      Click();
    if(Input.GetMouseButtonUp(0))
      clicked = false;

    if(clicked)
      Drag();

    positionChanged = clicked;
  }

  public void Drag()
  {
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
    float dist = 0;
    plane.Raycast(ray, out dist);
    planePosition = ray.GetPoint(dist);
  }

  public void Click()
  {
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
    float dist = 0;
    plane.Raycast(ray, out dist);

    RaycastHit hit = new RaycastHit();
    if(Physics.Raycast(ray, out hit, 1000))
    {
      Transform t = hit.collider.transform;
      if(t == transform)
      {
        clicked = true;
        planePosition = ray.GetPoint(dist);
      }
    }
    else
    {
      clicked = false;
    }
  }
}
