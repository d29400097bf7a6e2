/*
 * Keeps a table of steering and engine instructions keyed by time, each paired with a widget
 * spawned beside the ship. The setters and GetWidget all go through GetInstruction. It reuses the
 * instruction nearest the requested time if it lies within one fixed timestep, and otherwise
 * creates and stores a new one. Each frame, Update clears every instruction's changed flag and
 * sends RecalcPath to this object if any flag was set.
 */
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class Instruction
{
  public double engineOutput;
  public Vector3 steerRate;
  public Transform widget;
  public double timeStamp;
  public bool changed;

  public Instruction()
  {
    steerRate = new Vector3(0, 0, 0);
  }
}

[System.Serializable()]
public class ShipInstructions : MonoBehaviour
{
  /// <summary>
  /// Keys are boxed double request times; values are Instruction objects.
  /// </summary>
  protected Hashtable timeInstructions = new Hashtable();
  public Transform widgetPrototype;

  public void Start()
  {
  }

  public void Update()
  {
    bool changed = false;
    foreach(DictionaryEntry kv in timeInstructions)
    {
      Instruction inst = kv.Value as Instruction;
      if(inst.changed)
        changed = true;
      inst.changed = false;
    }
    if(changed)
      SendMessage("RecalcPath", 0.0);
  }

  public void SetSteer(Vector3 targetSteer, double timeIn)
  {
    Instruction instruction = GetInstruction(timeIn);
    instruction.steerRate = targetSteer;
  }

  public void SetEngineOutput(double engineOutput, double timeIn)
  {
    Instruction instruction = GetInstruction(timeIn);
    instruction.engineOutput = engineOutput;
  }

  public Vector3 GetPositionAtTime(double time)
  {
    if(time == 0)
    {
      return transform.position;
    }
    else
    {
      return transform.position;
    }
  }

  public Instruction FindClosest(double time)
  {
    bool foundOne = false;
    double closestDiff = 0;
    // An exact key match is returned at once. Otherwise the entry with the smallest absolute key
    // difference wins, with foundOne making the first entry the starting candidate. An empty table
    // gives null.
    object instruction = timeInstructions[time];
    if(instruction == null)
    {
      foreach(DictionaryEntry kv in timeInstructions)
      {
        float distAbs = Mathf.Abs((float)((double)kv.Key - time));
        if(distAbs < closestDiff || !foundOne)
        {
          closestDiff = distAbs;
          foundOne = true;
          instruction = kv.Value;
        }
      }
    }
    return instruction as Instruction;
  }

  public double Dist(double a, double b)
  {
    return Mathf.Abs((float)(a - b));
  }

  public bool TolerableTimeDiff(double a, double b)
  {
    return Dist(a, b) < Time.fixedDeltaTime;
  }

  public Instruction GetInstruction(double time)
  {
    int widgetOffset = 10;
    Instruction instruction = FindClosest(time);
    // Example: if fixedDeltaTime is 0.02 and an instruction exists at 5.00, a request for 5.01
    // reuses it, while 5.05 creates a new entry.
    if(instruction == null || !TolerableTimeDiff(time, instruction.timeStamp))
    {
      instruction = new Instruction();
      instruction.timeStamp = time;
      // The widget spawns at the ship's current position plus 10 units along the ship's right
      // axis.
      instruction.widget = Instantiate(widgetPrototype,
          PositionAtTime(time) + transform.right*widgetOffset, Quaternion.identity) as Transform;
      instruction.widget.SendMessage("SetRecipient", instruction);
      timeInstructions[time] = instruction;
    }
    return instruction;
  }

  public Vector3 PositionAtTime(object time)
  {
    return transform.position;
  }

  public Transform GetWidget(double time, Vector3 position)
  {
    Instruction instruction = GetInstruction(time);
    instruction.widget.transform.position = position;
    return instruction.widget;
  }
}
