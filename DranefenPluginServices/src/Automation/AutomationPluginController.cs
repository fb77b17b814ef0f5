/*
 * Builds, on first request, the catalog of rules and variables that an automation plugin offers,
 * by parsing XML descriptions embedded as manifest resources in the plugin's assembly.
 * AvailablePluginRules and AvailablePluginVariables each call their parser once and keep the
 * result in a private field. Both parsers load the assembly from AssemblyPath and name the
 * resource after MainNamespace and the runtime type name of Instance, so the plugin instance must
 * be obtainable before either property is read. Each XML element is mapped, by the exact flag
 * combination in its Platforms attribute, to a plain, ranged, multi-value or browsable
 * description, which a small helper constructs and appends.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Automation;

namespace Dranefen.PluginServices.Automation
{
	public sealed partial class AutomationPluginController : BasePluginController
	{
		/// <summary>
		/// Stays null until AvailablePluginRules is first read; if parsing throws, the field is
		/// never assigned, so the next read parses again.
		/// </summary>
		private AvailableRules _availableRules = null;
		/// <summary>
		/// Same lazy cache for AvailablePluginVariables, with the same retry on failure.
		/// </summary>
		private AvailableVariables _availableVariables = null;

		#region Private methods
		/// <summary>
		/// Reads the rule descriptions embedded as "{MainNamespace}.{plugin type name}.xml" in the
		/// plugin assembly; a missing resource makes the StreamReader constructor throw
		/// ArgumentNullException.
		/// </summary>
		private AvailableRules GetCurrentRules()
		{
			AvailableRules rules = new AvailableRules();
			// The assembly is loaded on every parse and serves both the rule XML and any icon
			// resources named in it.
			Assembly assembly = Assembly.LoadFrom(this.AssemblyPath);

			// For example, MainNamespace "Sample.Plugins" and a plugin type named MyPlugin give
			// the resource name "Sample.Plugins.MyPlugin.xml".
			StreamReader rulesReader = new StreamReader(assembly.GetManifestResourceStream(string.Format("{0}.{1}.xml", this.MainNamespace, this.Instance.GetType().Name)));
			string sReadedResources = rulesReader.ReadToEnd();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sReadedResources);
			// Only Rule elements directly under a Rules root are read; a document with another
			// root yields an empty collection.
			XmlNodeList types = doc.SelectNodes("/Rules/Rule");
			if(types != null)
			{
				foreach(XmlNode ruleNode in types)
				{
					XmlNode nodeIcon = ruleNode.SelectSingleNode("Icon");
					// Icon text is a resource name relative to MainNamespace, so "rule.bmp"
					// resolves to "{MainNamespace}.rule.bmp"; the image is cast with as, so an
					// image that is not a Bitmap leaves icon null.
					Bitmap icon = null;
					if(nodeIcon != null)
						icon = Image.FromStream(assembly.GetManifestResourceStream(string.Format("{0}.{1}",this.MainNamespace, nodeIcon.InnerText))) as Bitmap;

					XmlNode nodeDisplayName = ruleNode.SelectSingleNode("DisplayName");
					// DisplayName and Category are optional elements and become null when absent.
					string displayName = nodeDisplayName != null ? nodeDisplayName.InnerText : null;
					XmlNode nodeCategory = ruleNode.SelectSingleNode("Category");
					string category = nodeCategory != null ? nodeCategory.InnerText : null;
					XmlNode oldCategory = ruleNode.SelectSingleNode("Folder");
					// A Folder element overrides the folder name; without one the category is used
					// as the folder.
					string folderName = oldCategory != null ? oldCategory.InnerText : category;

					XmlNodeList ruleProperties = ruleNode.SelectNodes("Properties/RuleProperty");
					// Each rule gets its own property collection, filled by the loop below and
					// passed to the AvailableRule constructor.
					AvailableRuleProperties ruleParams = new AvailableRuleProperties();
					if(ruleProperties != null)
					{
						foreach(XmlNode property in ruleProperties)
						{
							// GUID, Category, IsEditable and Platforms are required on every
							// RuleProperty; a missing one throws, and IsEditable must be "true" or
							// "false".
							string ruleGUID = property.Attributes["GUID"].Value;
							// ParameterType is optional and is passed on as null when missing.
							XmlAttribute attrParameterType = property.Attributes["ParameterType"];
							string ruleParameterType = attrParameterType != null ? attrParameterType.Value : null;
							XmlNode xnDisplayName = property.SelectSingleNode("DisplayName");
							string ruleDisplayName = xnDisplayName != null ? xnDisplayName.InnerText : null;
							// The property's Category attribute is what the helpers receive as
							// folderName.
							string ruleCategory = property.Attributes["Category"].Value;
							bool isEditable = bool.Parse(property.Attributes["IsEditable"].Value);
							// Platforms is parsed as flag names, for example "Ranged,
							// NumericUpDown, TrackBar"; the switch matches exact combinations, so
							// any other mix falls to the plain property.
							EditPlatforms isAvailableIn = (EditPlatforms)Enum.Parse(typeof(EditPlatforms), property.Attributes["Platforms"].Value);

							switch(isAvailableIn)
							{
								case EditPlatforms.Ranged | EditPlatforms.NumericUpDown | EditPlatforms.TrackBar:
								case EditPlatforms.Ranged | EditPlatforms.NumericUpDown | EditPlatforms.TrackBar | EditPlatforms.ListBox:
								case EditPlatforms.Ranged | EditPlatforms.NumericUpDown | EditPlatforms.TrackBar | EditPlatforms.ComboBox:
									// The three Ranged sets differ only in the ListBox or ComboBox
									// flag and share this branch.
									XmlAttribute attrMinimum = property.Attributes["Minimum"];
									XmlAttribute attrMaximum = property.Attributes["Maximum"];
									// A missing bound means unbounded, so a property with neither
									// attribute spans double.MinValue to double.MaxValue.
									// double.Parse uses the invariant culture.
									double minimum = attrMinimum != null ? double.Parse(attrMinimum.Value, CultureInfo.InvariantCulture) : double.MinValue;
									double maximum = attrMaximum != null ? double.Parse(attrMaximum.Value, CultureInfo.InvariantCulture) : double.MaxValue;
									this.AddRangedRuleProperty(ruleParams, ruleGUID, ruleParameterType, ruleDisplayName, ruleCategory, isEditable, isAvailableIn, minimum, maximum);
									break;
								// Only MultiValue together with TreeBox, and no other flag, gets a
								// value list.
								case EditPlatforms.MultiValue | EditPlatforms.TreeBox:
									ArrayList availableValues = null;
									XmlNodeList filterValues = property.SelectNodes("AvailableValues/AvailableValue");
									// An empty AvailableValues list is passed as null rather than
									// an empty list.
									if(filterValues != null && filterValues.Count > 0)
									{
										availableValues = new ArrayList();
										foreach(XmlNode xnAvailableValue in filterValues)
										{
											// Values keep document order and are stored as their
											// text, duplicates included.
											availableValues.Add(xnAvailableValue.InnerText);
										}
									}
									this.AddMultiValueRuleProperty(ruleParams, ruleGUID, ruleParameterType, ruleDisplayName, ruleCategory, isEditable, isAvailableIn, availableValues);
									break;
								// WebColor alone or with Advanced makes a browsable property.
								case EditPlatforms.WebColor:
								case EditPlatforms.WebColor|EditPlatforms.Advanced:
									XmlAttribute attrInBrowserOnly = property.Attributes["InBrowserOnly"];
									// InBrowserOnly defaults to false when absent.
									bool inBrowserOnly = attrInBrowserOnly != null ? bool.Parse(attrInBrowserOnly.Value) : false;
									this.AddBrowsableRuleProperty(ruleParams, ruleGUID, ruleParameterType, ruleDisplayName, ruleCategory, isEditable, isAvailableIn, inBrowserOnly);
									break;
								default:
									// A property landing here keeps no range, value list or
									// InBrowserOnly setting, even if the XML supplies those
									// attributes.
									this.AddRuleProperty(ruleParams, ruleGUID, ruleParameterType, ruleDisplayName, ruleCategory, isEditable, isAvailableIn);
									break;
							}
						}
					}

					// Type, HelpText, EnumString and GUID are required on each Rule; Type must
					// name a RuleType member.
					rules.Add(new AvailableRule(this.Type.GUID, (RuleType)Enum.Parse(typeof(RuleType), ruleNode.Attributes["Type"].Value), ruleNode.Attributes["HelpText"].Value, ruleNode.Attributes["EnumString"].Value, ruleNode.Attributes["GUID"].Value, ruleParams, displayName, folderName, category, icon));
				}
			}

			// A rules document with no Rule elements returns an empty collection, which the
			// property then caches like any other.
			return rules;
		}

		/// <summary>
		/// Each of the four rule helpers constructs one description from values already parsed and
		/// appends it to owner; none of them reads XML.
		/// </summary>
		private void AddBrowsableRuleProperty(AvailableRuleProperties owner, string guid, string ruleType, string displayName, string folderName, bool isEditable, EditPlatforms availableIn, bool inBrowserOnly)
		{
			owner.Add(new AvailableBrowsableRuleProperty(guid, ruleType, displayName, folderName, isEditable, availableIn, inBrowserOnly));
		}

		private void AddRuleProperty(AvailableRuleProperties owner, string guid, string ruleType, string displayName, string folderName, bool isEditable, EditPlatforms availableIn)
		{
			owner.Add(new AvailableRuleProperty(guid, ruleType, displayName, folderName, isEditable, availableIn));
		}

		private void AddMultiValueRuleProperty(AvailableRuleProperties owner, string guid, string ruleType, string displayName, string folderName, bool isEditable, EditPlatforms availableIn, ArrayList values)
		{
			// The multi-value constructor takes the value list before availableIn, unlike the
			// other kinds.
			owner.Add(new AvailableMultiValueRuleProperty(guid, ruleType, displayName, folderName, isEditable, values, availableIn));
		}

		private void AddRangedRuleProperty(AvailableRuleProperties owner, string guid, string ruleType, string displayName, string folderName, bool isEditable, EditPlatforms availableIn, double minimum, double maximum)
		{
			owner.Add(new AvailableRangedRuleProperty(guid, ruleType, displayName, folderName, isEditable, availableIn, minimum, maximum));
		}

		/// <summary>
		/// Reads variables from the embedded resource "{MainNamespace}.{plugin type
		/// name}.variables.xml"; the same missing-resource failure applies as for rules.
		/// </summary>
		private AvailableVariables GetCurrentVariables()
		{
			AvailableVariables availableVariables = new AvailableVariables();
			// Loaded again for the variables resource; for a type named MyPlugin the two resources
			// are MyPlugin.xml and MyPlugin.variables.xml under the same namespace prefix.
			Assembly assembly = Assembly.LoadFrom(this.AssemblyPath);
			StreamReader variablesReader = new StreamReader(assembly.GetManifestResourceStream(string.Format("{0}.{1}.variables.xml", this.MainNamespace, this.Instance.GetType().Name)));
			string sReadedResources = variablesReader.ReadToEnd();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sReadedResources);
			XmlNodeList variables = doc.SelectNodes("/Variables/Variable");
			if(variables != null)
			{
				foreach(XmlNode variableNode in variables)
				{
					XmlNode xnParamDisplayName = variableNode.SelectSingleNode("DisplayName");
					// DisplayName is optional for variables and parameters alike and stays null
					// when absent.
					string variableDisplayName = null;
					if(xnParamDisplayName != null)
						variableDisplayName = xnParamDisplayName.InnerText;

					// HelpText, EnumString and GUID are required on each Variable.
					AvailableVariable _availableVariable = new AvailableVariable(variableDisplayName, this.Type.GUID, variableNode.Attributes["HelpText"].Value, variableNode.Attributes["EnumString"].Value, variableNode.Attributes["GUID"].Value);
					// Parameters are added to the variable before it is stored in the collection,
					// so each stored variable already carries all of them.
					XmlNodeList availableVariableParameters = variableNode.SelectNodes("Parameters/Parameter");
					if(availableVariableParameters != null)
					{
						foreach(XmlNode parameterNode in availableVariableParameters)
						{
							XmlNode xnParamName = parameterNode.SelectSingleNode("DisplayName");
							string paramDisplayName = null;
							if(xnParamName != null)
								paramDisplayName = xnParamName.InnerText;

							// Exact flag combination decides the parameter kind; TrackBar alone is
							// treated as a plain parameter, not a ranged one.
							VariableEditPlatforms isAvailableIn = (VariableEditPlatforms)Enum.Parse(typeof(VariableEditPlatforms), parameterNode.Attributes["Platforms"].Value);
							switch(isAvailableIn)
							{
								case VariableEditPlatforms.TrackBar:
									this.AddNonBrowsableAvailableParameterValue(_availableVariable, parameterNode, paramDisplayName, isAvailableIn);
									break;
								case VariableEditPlatforms.NumericUpDown:
								case VariableEditPlatforms.NumericUpDown | VariableEditPlatforms.TrackBar:
								// Ranged alone also takes this branch, with the same unbounded
								// defaults for a missing Minimum or Maximum as rule properties.
								case VariableEditPlatforms.Ranged:
									XmlAttribute attrMinimum = parameterNode.Attributes["Minimum"];
									XmlAttribute attrMaximum = parameterNode.Attributes["Maximum"];
									double minimum = attrMinimum != null ? double.Parse(attrMinimum.Value, CultureInfo.InvariantCulture) : double.MinValue;
									double maximum = attrMaximum != null ? double.Parse(attrMaximum.Value, CultureInfo.InvariantCulture) : double.MaxValue;
									this.AddRangedParameterValue(_availableVariable, parameterNode, paramDisplayName, isAvailableIn, minimum, maximum);
									break;
								case VariableEditPlatforms.Browsable:
								case VariableEditPlatforms.Browsable|VariableEditPlatforms.Advanced:
									XmlAttribute attrInBrowser = parameterNode.Attributes["InBrowserOnly"];
									bool inBrowserOnly = attrInBrowser != null ? bool.Parse(attrInBrowser.Value) : false;
									// HelpText is required on every parameter of every kind, and
									// GUID is required as its key.
									AvailableBrowsableParameterValue browsableValue = new AvailableBrowsableParameterValue(paramDisplayName, isAvailableIn, parameterNode.Attributes["HelpText"].Value, inBrowserOnly);
									// Parameters are keyed by GUID; a repeated GUID within one
									// variable fails if Parameters rejects duplicate keys.
									_availableVariable.Parameters.Add(parameterNode.Attributes["GUID"].Value, browsableValue);
									break;
								// Only MultiValue with Browsable, and no other flag, reads a value
								// list.
								case VariableEditPlatforms.MultiValue | VariableEditPlatforms.Browsable:
									XmlNodeList availableItems = parameterNode.SelectNodes("AvailableValues/AvailableValue");
									ArrayList availableValues = null;
									// Unlike rules, an empty AvailableValues list here becomes an
									// empty ArrayList, and only a missing one would give null.
									if(availableItems != null)
									{
										availableValues = new ArrayList();
										foreach(XmlNode xnAvailableValue in availableItems)
										{
											availableValues.Add(xnAvailableValue.InnerText);
										}
									}
									this.AddMultiValueParameterValue(_availableVariable, parameterNode, paramDisplayName, isAvailableIn, availableValues);
									break;
								// Any other combination, for example Browsable with MultiValue and
								// Advanced, becomes a plain parameter, and its Minimum, Maximum,
								// InBrowserOnly and value list are ignored.
								default:
									this.AddNonBrowsableAvailableParameterValue(_availableVariable, parameterNode, paramDisplayName, isAvailableIn);
									break;
							}
						}
					}
					// Variables are keyed by their header, so two variables with the same header
					// collide.
					availableVariables.Add(_availableVariable.GetVariableHeader(), _availableVariable);
				}
			}
			// Returned even when empty; the property caches it either way.
			return availableVariables;
		}

		/// <summary>
		/// The three parameter helpers read HelpText and GUID from the node themselves, so a
		/// missing attribute throws NullReferenceException inside the helper rather than in the
		/// switch.
		/// </summary>
		private void AddRangedParameterValue(AvailableVariable _availableVariable, XmlNode rangedParameterNode, string paramDisplayName, VariableEditPlatforms isAvailable, double minimum, double maximum)
		{
			AvailableRangedParameterValue parameterValue = new AvailableRangedParameterValue(paramDisplayName, isAvailable, rangedParameterNode.Attributes["HelpText"].Value, minimum, maximum);
			_availableVariable.Parameters.Add(rangedParameterNode.Attributes["GUID"].Value, parameterValue);
		}

		private void AddMultiValueParameterValue(AvailableVariable _availableVariable, XmlNode multivalueParameterNode, string paramDisplayName, VariableEditPlatforms isAvailable, ArrayList values)
		{
			AvailableMultiValueParameterValue parameterValue = new AvailableMultiValueParameterValue(paramDisplayName, isAvailable, multivalueParameterNode.Attributes["HelpText"].Value, values);
			_availableVariable.Parameters.Add(multivalueParameterNode.Attributes["GUID"].Value, parameterValue);
		}

		private void AddNonBrowsableAvailableParameterValue(AvailableVariable _availableVariable, XmlNode nonBrowsableParameterNode, string paramDisplayName, VariableEditPlatforms isAvailable)
		{
			// Used both for TrackBar alone and for the default branch, so both give the same kind
			// of parameter.
			AvailableParameterValue parameterValue = new AvailableParameterValue(paramDisplayName, isAvailable, nonBrowsableParameterNode.Attributes["HelpText"].Value);
			_availableVariable.Parameters.Add(nonBrowsableParameterNode.Attributes["GUID"].Value, parameterValue);
		}
		#endregion

		#region Properties
		public AutomationPluginBase Instance
		{
			get
			{
				// Null when the base instance is not an AutomationPluginBase, in which case both
				// parsers fail when they call GetType on it.
				return this.BaseInstance as AutomationPluginBase;
			}
		}

		protected override Dranefen.PluginsInterface.PluginBase CreateInstance()
		{
			// Requires a public parameterless constructor on Type; the as cast yields null if Type
			// does not derive from AutomationPluginBase.
			return Activator.CreateInstance(this.Type) as Dranefen.PluginsInterface.Automation.AutomationPluginBase;
		}

		public AvailableRules AvailablePluginRules
		{
			get
			{
				// Parsed once on first use and cached; the XML is not reread afterwards.
				if(this._availableRules == null)
					this._availableRules = this.GetCurrentRules();
				// Callers share the one cached collection, so changes made through it are seen by
				// every later reader.
				return this._availableRules;
			}
		}

		public AvailableVariables AvailablePluginVariables
		{
			get
			{
				if(this._availableVariables == null)
					this._availableVariables = this.GetCurrentVariables();
				// Shares the same cached instance with every caller, as AvailablePluginRules does.
				return this._availableVariables;

			}
		}
		#endregion
	}
}
