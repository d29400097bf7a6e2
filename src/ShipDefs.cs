using System.Xml;
using UnityEngine;

/// <summary>
/// Builds a ship hierarchy from an XML definition: Model elements load a prefab, Transform elements
/// make a node, and an instance attribute pulls in another definition.
/// </summary>
[System.Serializable()]
public class ShipDefs : MonoBehaviour
{
	public void Start()
	{
		XmlUtil xmlUtil = new XmlUtil();
		xmlUtil.LoadXml("BattleShip_04");
		XmlElement baseElement = xmlUtil.Root();

		Debug.Log(baseElement.Name);
		ProcessElement(baseElement, null);
	}

  /// <summary>
  /// Attributes that are missing or empty leave that axis at 0. Positions are divided by 100, so
  /// TransX="250" places the node at x = 2.5.
  /// </summary>
  public void ReadMatrix(XmlElement element, GameObject g) {
    Vector3 loc = new Vector3(0, 0, 0);
    Vector3 rot = new Vector3(0, 0, 0);

    // Read out the translation attibutes for location
    string locX = element.GetAttribute("TransX");
    string locY = element.GetAttribute("TransY");
    string locZ = element.GetAttribute("TransZ");
    if(!string.IsNullOrEmpty(locX))
      loc.x = (float)double.Parse(locX);
    if(!string.IsNullOrEmpty(locY))
      loc.y = (float)double.Parse(locY);
    if(!string.IsNullOrEmpty(locZ))
      loc.z = float.Parse(locZ);

    // Read out the rotation attibutes
    string rotX = element.GetAttribute("RotX");
    string rotY = element.GetAttribute("RotY");
    string rotZ = element.GetAttribute("RotZ");
    if(!string.IsNullOrEmpty(rotX))
      rot.x = (float)double.Parse(rotX);
    if(!string.IsNullOrEmpty(rotY))
      rot.y = (float)double.Parse(rotY);
    if(!string.IsNullOrEmpty(rotZ))
      rot.z = float.Parse(rotZ);

    // Set transform data
    g.transform.localPosition = loc / 100;
    g.transform.localRotation = Quaternion.Euler(rot.x, rot.y, rot.z);
  }

	/// <summary>
	/// Returns the created object, or null for any element name other than Model or Transform.
	/// </summary>
	public GameObject ProcessElement(XmlElement element, Transform root)
	{
		if(element.Name.Equals("Model"))
		{
      string name = element.GetAttribute("name");
			GameObject go = Instantiate(Resources.Load(name), new Vector3(0, 0, 0), Quaternion.identity)
        as GameObject;
      go.transform.parent = root;
      return go;
		}

		else if(element.Name.Equals("Transform"))
		{
			GameObject instance = null;
      string type = element.GetAttribute("type");
      if(!string.IsNullOrEmpty(type))
			{
        Debug.Log(type);
        instance = InstantiateType(type);
      }

      // When both type and instance are given, the instance result replaces the object made from
      // type, which is destroyed.
      string extendInstance = element.GetAttribute("instance");
      if(!string.IsNullOrEmpty(extendInstance))
			{
        Debug.Log("Instance of: " + extendInstance);
        if(instance)
          Destroy(instance);
        instance = InstantiateInstance(extendInstance);
      }

      if(root && instance)
  			instance.transform.parent = root;
			
			foreach(XmlNode node in element.ChildNodes)
			{
				// Children are only processed once an instance exists, so a Transform with neither
				// type nor instance has no children built.
				if(instance && node.NodeType == XmlNodeType.Element)
				{
					ProcessElement(node as XmlElement, instance.transform);
				}
			}
			// The matrix is applied after the children are parented, and it sets local values, so
			// children keep their own offsets relative to this node. With neither type nor instance
			// the element makes nothing and null is returned.
			if(instance)
				ReadMatrix(element, instance);
			return instance;
		}
		return null;
	}

  /// <summary>
  /// Loads a definition with the given name when one exists. Otherwise it falls back to an empty
  /// object named after it.
  /// </summary>
  public GameObject InstantiateInstance(string name)
	{
		XmlUtil xmlUtil = new XmlUtil();
		bool valid = xmlUtil.LoadXml(name);
		if(valid)
    {
			XmlElement baseElement = xmlUtil.Root();
			return ProcessElement(baseElement, null);
		}
		return InstantiateType(name);
	}

  public GameObject InstantiateType(object typeName)
	{
		GameObject g = new GameObject((string)typeName);
		// Objects named "Ship" are gathered under the shared ships container.
		if(object.Equals(typeName, "Ship"))
			g.transform.parent = TheIndex.ships.transform;
		return g;
	}

  public void Update()
  {
  }
}
