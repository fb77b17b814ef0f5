/*
 * A Variable holds the identity fields from VariableBase plus a Hashtable of named parameter
 * values. It is built either from an AvailableVariable, whose parameter values are cloned, or from
 * the four identity fields alone. FromXmlString and ToXmlNode convert it from and to an XML
 * element with guid, category, subcategory and name children followed by parameter entries.
 * GetShortPreview parses such XML to show the category and name. Clone copies the identity and
 * clones each parameter value that supports it.
 */
using Dranefen.PluginsInterface.Automation;

namespace Dranefen.PluginsInterface.Automation
{
	[System.Serializable]
	public sealed class Variable : VariableBase, System.ICloneable, IReadableVariable, IReadableVariableBase
	{
		private VariableParameters m_Parameters = new VariableParameters();
		public Variable(AvailableVariable variable) : base(variable.SourcePluginGuid, variable.Category, variable.SubCategory, variable.Name)
		{
			// Every source value must be a ParameterValue, since it is cast and then cloned before
			// being added under the same key.
			System.Collections.IDictionaryEnumerator enumerator = variable.Parameters.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				m_Parameters.Add(enumerator.Key, (enumerator.Value as ParameterValue).Clone());
			}
		}
		public Variable(System.Guid sourcePluginGuid, string category, string subCategory, string name) : base(sourcePluginGuid, category, subCategory, name)
		{
		}
		public static Variable FromXmlString(string xmlString)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// With no resolver, the parser does not fetch any external DTDs or entities the input
			// refers to.
			document.XmlResolver = null;
			document.LoadXml(xmlString);
			Variable variable = null;
			System.Xml.XmlNode variableNode = document.SelectSingleNode(a.ag(2099787432));
			// If the root element is absent, the method returns null instead of throwing, and
			// GetShortPreview relies on that.
			if (variableNode != null)
			{
				System.Xml.XmlNode guidNode = variableNode.SelectSingleNode(a.ag(2099787481));
				string guid = guidNode != null ? guidNode.InnerText : null;
				System.Xml.XmlNode categoryNode = variableNode.SelectSingleNode(a.ag(2099787467));
				string category = categoryNode != null ? categoryNode.InnerText : null;
				System.Xml.XmlNode subCategoryNode = variableNode.SelectSingleNode(a.ag(2099787512));
				string subCategory = subCategoryNode != null ? subCategoryNode.InnerText : null;
				System.Xml.XmlNode nameNode = variableNode.SelectSingleNode(a.ag(2099787493));
				string name = nameNode != null ? nameNode.InnerText : null;
				// A missing guid element leaves guid null, and the Guid constructor then throws; a
				// missing category, subcategory or name just becomes null.
				variable = new Variable(new System.Guid(guid), category, subCategory, name);
				System.Xml.XmlNodeList parameterNodes = variableNode.SelectNodes(a.ag(2099787550));
				foreach (System.Xml.XmlNode parameterNode in parameterNodes)
				{
					// The parameter name comes from an attribute with the same tag as the
					// variable's name element, which matches what ToXmlNode writes.
					string parameterName = parameterNode.Attributes[a.ag(2099787493)].Value;
					System.Xml.XmlNode valueNode = parameterNode.SelectSingleNode(a.ag(2099787523));
					string parameterValue = valueNode != null ? valueNode.InnerText : null;
					if (parameterName != null)
					{
						// Parameters is a Hashtable, so a parameter name that repeats in the XML
						// makes Add throw.
						variable.Parameters.Add(parameterName, new ParameterValue(parameterValue));
					}
				}
			}
			return variable;
		}
		/// <summary>
		/// This is the outer XML of the variable element, so the root tag itself is in the
		/// string. FromXmlString selects that root, so the output reads back directly.
		/// </summary>
		public string ToXmlString()
		{
			return ToXmlNode().OuterXml;
		}
		public System.Xml.XmlNode ToXmlNode()
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// All nodes come from a new document and the returned element is its root, so a caller
			// that puts it into another document must import it first.
			System.Xml.XmlElement variableElement = document.CreateElement(a.ag(2099787432));
			System.Xml.XmlElement guidElement = document.CreateElement(a.ag(2099787481));
			guidElement.InnerText = SourcePluginGuid.ToString();
			System.Xml.XmlElement categoryElement = document.CreateElement(a.ag(2099787467));
			categoryElement.InnerText = Category;
			System.Xml.XmlElement subCategoryElement = document.CreateElement(a.ag(2099787512));
			subCategoryElement.InnerText = SubCategory;
			System.Xml.XmlElement nameElement = document.CreateElement(a.ag(2099787493));
			nameElement.InnerText = Name;
			variableElement.AppendChild(guidElement);
			variableElement.AppendChild(categoryElement);
			variableElement.AppendChild(subCategoryElement);
			variableElement.AppendChild(nameElement);
			System.Xml.XmlElement parametersElement = document.CreateElement(a.ag(2099787575));
			System.Collections.IDictionaryEnumerator enumerator = Parameters.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Each table entry becomes one element, with the key as an attribute and the
				// ParameterValue's Value as a child's text. Hashtable order is unspecified, so the
				// order of parameters in the output can vary.
				System.Xml.XmlElement parameterElement = document.CreateElement(a.ag(2099787558));
				System.Xml.XmlAttribute nameAttribute = document.CreateAttribute(a.ag(2099787493));
				nameAttribute.Value = enumerator.Key as string;
				System.Xml.XmlElement valueElement = document.CreateElement(a.ag(2099787523));
				valueElement.InnerText = (enumerator.Value as ParameterValue).Value;
				parameterElement.AppendChild(valueElement);
				parameterElement.Attributes.Append(nameAttribute);
				parametersElement.AppendChild(parameterElement);
			}
			variableElement.AppendChild(parametersElement);
			document.AppendChild(variableElement);
			return variableElement;
		}
		public static string GetShortPreview(string variable)
		{
			// FromXmlString throws on malformed XML, so the fallback text is returned only for
			// well-formed input that lacks the root element.
			Variable parsed = FromXmlString(variable);
			if (parsed != null)
			{
				return string.Format(a.ag(2099787606), parsed.Category, parsed.Name);
			}
			return a.ag(2099787590);
		}
		public object Clone()
		{
			// The new Variable starts with its own empty table, which is then filled below or
			// replaced by null to match a null table.
			Variable clone = new Variable(SourcePluginGuid, Category, SubCategory, Name);
			if (m_Parameters == null)
			{
				clone.m_Parameters = null;
				return clone;
			}
			foreach (System.Collections.DictionaryEntry entry in m_Parameters)
			{
				System.ICloneable cloneable = entry.Value as System.ICloneable;
				// Values that implement ICloneable are cloned; any other value is shared by
				// reference between the original and the copy.
				clone.m_Parameters.Add(entry.Key, cloneable != null ? cloneable.Clone() : entry.Value);
			}
			return clone;
		}
		public VariableParameters Parameters
		{
			get
			{
				return m_Parameters;
			}
			// The setter accepts null; Clone handles that case, but ToXmlNode needs a non-null
			// table.
			set
			{
				m_Parameters = value;
			}
		}
		/// <summary>
		/// This explicit interface member returns the same table under its read-only interface
		/// type, not a copy.
		/// </summary>
		IReadableVariableParamaters IReadableVariable.Parameters
		{
			get
			{
				return m_Parameters;
			}
		}
	}
}
