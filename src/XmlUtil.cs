/*
 * Loads a Resources TextAsset into an XmlDocument and reports whether the asset was found. Root
 * returns the document's first child as an element, so LoadXml must succeed first.
 */
using UnityEngine;
using System;
using System.Xml;

[System.Serializable]
public class XmlUtil
{
    protected XmlDocument xmlDoc;
    public XmlUtil()
    {
    }
    
    public bool LoadXml (string name) {
    var textAsset  = (TextAsset)Resources.Load(name, typeof(TextAsset));
    if (textAsset) {
      xmlDoc = new XmlDocument ();
      // A null resolver stops external resources referenced by the XML from being fetched.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml  (textAsset.text);
      Resources.UnloadAsset (textAsset);
    }
  return textAsset != null;
  }
  
  public XmlElement Root () {
    return (XmlElement)xmlDoc.FirstChild;
  }
}
