using UnityEngine;

/// <summary>
/// A space widget that, on release after a click, opens the instruction widget for the current
/// physics time.
/// </summary>
[System.Serializable()]
public class ShipWidget : SpaceWidget
{
  public Transform gadgieSetPrototype;
  protected Transform gadgies;

  public override void Start()
  {
  }

  public override void Update()
  {
    // The base clears clicked on the release, so the press is read before it.
    bool pressed = clicked;
    base.Update();
    if(pressed && Input.GetMouseButtonUp(0))
    {
      OpenGadgies();
    }
  }

  public void OpenGadgies()
  {
    Debug.Log("ShipWidget.OpenGadgies");

    ShipInstructions shipInstructions = GetComponent(typeof(ShipInstructions))
      as ShipInstructions;

    // Time.fixedTime is used so that clicks within the same physics step reuse one instruction.
    gadgies = shipInstructions.GetWidget(Time.fixedTime, transform.position);

    gadgies.SendMessage("Activate");
  }
}
