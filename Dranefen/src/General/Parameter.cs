/*
 * Serializable record of one named setting. XmlSerializer writes it as a parameter element with a
 * name attribute and one value element per array entry. Create stores the given array without
 * copying it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.General
{
  [Serializable]
  [XmlRoot("parameter", Namespace = "", IsNullable = false)]
  public struct Parameter
  {
    [XmlAttribute("name", Form = XmlSchemaForm.Unqualified)]
    public string Name;

    [XmlElement("value", Form = XmlSchemaForm.Unqualified)]
    public string[] Values;

    public static readonly Parameter Empty = new Parameter();

    public static Parameter Create(string name, string[] value)
    {
      Parameter p = new Parameter();
      p.Name = name;
      p.Values = value;
      return p;
    }
  }
}
