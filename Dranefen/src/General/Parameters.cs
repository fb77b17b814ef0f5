/*
 * Holds named settings as string arrays, plus a second table of defaults that fills in missing
 * settings on read. SetParameter compares the new array with the stored one element by element and
 * raises ParameterChanged only when they differ; setting or removing a value also marks
 * SettingsChanged. The getters fall back to the defaults and write them into the current values.
 * ReadXml and WriteXml turn the current values into a list of parameter elements. Clone copies
 * both tables, and SetAs takes over values for names that both instances share.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Threading;

namespace Dranefen.General
{
  /// <summary>
  /// Carries one change. OldValue is null when SetParameter added a name that had no entry before.
  /// </summary>
  public sealed class ParameterChangedEventArgs : EventArgs
  {
    public ParameterChangedEventArgs(string name, string[] oldValue, string[] newValue)
    {
      this.parameterName = name;
      this.oldValue = oldValue;
      this.newValue = newValue;
    }

    private string parameterName;
    private string[] oldValue;
    private string[] newValue;

    public string[] OldValue
    {
      get { return this.oldValue; }
    }

    public string[] NewValue
    {
      get { return this.newValue; }
    }

    public string Name
    {
      get { return this.parameterName; }
    }
  }

  [Serializable]
  [XmlRoot("parameters", Namespace = "", IsNullable = false)]
  public sealed class Parameters : ICloneable, IXmlSerializable
  {
    #region Private
    Configuration m_HostingConfiguration;
    Hashtable m_DefaultParameters = new Hashtable();
    /// <summary>
    /// Current values keyed by name. Each value is a string array, stored by reference rather than
    /// copied.
    /// </summary>
    Hashtable m_Parameters = new Hashtable();
    /// <summary>
    /// Dirty flag set by SetParameter and RemoveParameter; only the SettingsChanged setter clears
    /// it.
    /// </summary>
    bool m_SettingsChanged;
    private object parametersLock = new object();
    #endregion

    #region Constructors
    public Parameters()
    {}

    public Parameters(Configuration hostingConfiguration)
    {
      m_HostingConfiguration = hostingConfiguration;
    }
    #endregion

    #region Public Events
    EventHandler<ParameterChangedEventArgs> ev_ParameterChanged;
    public event EventHandler<ParameterChangedEventArgs> ParameterChanged
    {
      add
      {
        EventHandler<ParameterChangedEventArgs> handler = this.ev_ParameterChanged;
        EventHandler<ParameterChangedEventArgs> check;
        do
        {
          check = handler;
          EventHandler<ParameterChangedEventArgs> value2 = (EventHandler<ParameterChangedEventArgs>) System.Delegate.Combine(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler<ParameterChangedEventArgs>>(ref this.ev_ParameterChanged, value2, check);
        }
        while ((object)handler != (object)check);
      }
      remove
      {
        EventHandler<ParameterChangedEventArgs> handler = this.ev_ParameterChanged;
        EventHandler<ParameterChangedEventArgs> check;
        do
        {
          check = handler;
          EventHandler<ParameterChangedEventArgs> value2 = (EventHandler<ParameterChangedEventArgs>) System.Delegate.Remove(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler<ParameterChangedEventArgs>>(ref this.ev_ParameterChanged, value2, check);
        }
        while ((object)handler != (object)check);
      }
    }

    private void RaiseParameterChangedEvent(object sender, ParameterChangedEventArgs e)
    {
      if (this.ev_ParameterChanged != null)
      {
        this.ev_ParameterChanged(sender, e);
      }
    }
    #endregion

    #region IXmlSerializable Members
    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Reads past the start element; an empty element has no end tag to consume, hence the early
    /// return. Each child is deserialized as a Parameter and added directly, so no event fires, and
    /// a name that appears twice makes Hashtable.Add throw.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(Parameter));
      bool isEmpty = reader.IsEmptyElement;
      reader.Read();
      if (isEmpty)
        return;
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        Parameter p = (Parameter)serializer.Deserialize(reader);
        reader.MoveToContent();
        this.m_Parameters.Add(p.Name, p.Values);
      }
      reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
      XmlSerializer serializer = new XmlSerializer(typeof(Parameter));
      // Mapping the empty prefix to the empty namespace keeps the serializer from adding xmlns
      // attributes to each parameter element. Only current values are written, not defaults.
      XmlSerializerNamespaces namesp = new XmlSerializerNamespaces();
      namesp.Add(string.Empty, string.Empty);
      foreach (string key in this.m_Parameters.Keys)
      {
        serializer.Serialize(writer, Parameter.Create(key, ((string[])this.m_Parameters[key])), namesp);
      }
      serializer = null;
    }
    #endregion

    #region Public Methods
    public void RemoveParameter(string name)
    {
      lock (parametersLock)
      {
        if (this.m_Parameters.ContainsKey(name))
          this.m_Parameters.Remove(name);

        // Marked even when the name was absent; removals raise no ParameterChanged.
        m_SettingsChanged = true;
      }
    }

    public bool SetParameter(string name, string value, bool skipChangedEvent)
    {
      return SetParameter(name, new string[] { value }, skipChangedEvent);
    }

    public bool SetParameter(string name, string value)
    {
      return SetParameter(name, new string[] { value });
    }

    public bool SetParameter(string name, string[] value)
    {
      return SetParameter(name, value, false);
    }

    /// <summary>
    /// Returns whether the value differs from the stored one; a name with no entry yet always
    /// counts as changed.
    /// </summary>
    public bool SetParameter(string name, string[] value, bool skipChangedEvent)
    {
      bool settingChanged = true;
      string[] oldValue = null;

      lock (parametersLock)
      {
        if (m_Parameters.ContainsKey(name))
        {
          oldValue = ((string[])m_Parameters[name]);
          // Example: stored {"a","b"} and new {"a","c"} have equal length, the loop stops at index
          // 1, and the call returns true with an event. Storing {"a"} over {"a"} returns false and
          // raises nothing, yet the array is still replaced and SettingsChanged is set.
          if (oldValue != null && oldValue.Length == value.Length)
          {
            settingChanged = false;

            for (int i = 0; (i < oldValue.Length && settingChanged == false); i++)
            {
              if (oldValue[i] != value[i])
              {
                settingChanged = true;
              }
            }
          }

          m_Parameters[name] = value;
        }
        else
        {
          m_Parameters.Add(name, value);
        }
      }

      m_SettingsChanged = true;

      // The event is raised after the lock is released, so handlers do not run while other threads
      // wait on parametersLock.
      if (settingChanged && (!skipChangedEvent))
        RaiseParameterChangedEvent(this, new ParameterChangedEventArgs(name, oldValue, value));

      return settingChanged;
    }

    public bool SetEnumParameter<T>(string name, T value)
    {
      return this.SetEnumParameter(name, value, false);
    }

    public bool SetEnumParameter<T>(string name, T value, bool skipChangedEvent)
    {
      // Stored as the enum's ToString text, which GetEnumParameter parses back with Enum.Parse.
      return SetParameter(name, value.ToString(), skipChangedEvent);
    }

    public void SetDefaultEnumParameter<T>(string name, T value)
    {
      SetDefaultParameter(name, new string[] { value.ToString() });
    }

    public void SetDefaultParameter(string name, string value)
    {
      SetDefaultParameter(name, new string[] { value });
    }

    public void SetDefaultParameter(string name, string[] value)
    {
      lock (parametersLock)
      {
        if (m_DefaultParameters.ContainsKey(name))
        {
          m_DefaultParameters[name] = value;
        }
        else
        {
          m_DefaultParameters.Add(name, value);
        }
      }

      // Seeds the current value only when there is none, so a value already set is not
      // overwritten. Seeding goes through SetParameter and so raises ParameterChanged with a null
      // old value.
      if (!m_Parameters.Contains(name))
        SetParameter(name, value);
    }

    public string GetParameter(string name)
    {
      string value;

      try
      {
        // A missing name gives null from the Hashtable indexer, and an empty array has no element
        // 0. Either exception sends the call to the default path.
        value = ((string[])m_Parameters[name])[0];
      }
      catch
      {
        object defValue;

        // Geef default waarde terug.
        defValue = m_DefaultParameters[name];

        // Defaults added through SetDefaultParameter are string arrays, so they take the array
        // branch. That branch copies the default into the current values before its first element
        // is returned.
        if (defValue is string)
        {
          SetParameter(name, defValue as string);
        }
        else
        {
          SetParameter(name, defValue as string[]);
        }

        // Geef default waarde terug.
        value = ((string[])m_DefaultParameters[name])[0];
      }

      return value;
    }

    public string[] GetParameterValues(string name)
    {
      string[] value;

      try
      {
        value = ((string[])m_Parameters[name]);
        // The Hashtable indexer returns null instead of throwing for a missing name, so this throw
        // forces the default path when a default exists. Example: with no current entry and a
        // default of {"x"}, {"x"} is stored as current and returned; a name with neither returns
        // null.
        if (!m_Parameters.ContainsKey(name) && m_DefaultParameters.ContainsKey(name))
          throw new ArgumentException(name);
      }
      catch
      {
        // Geef default waarde terug.
        SetParameter(name, ((string[])m_DefaultParameters[name]));
        value = ((string[])m_DefaultParameters[name]);
      }

      return value;
    }

    public T GetEnumParameter<T>(string name)
    {
      string val = GetParameter(name);
      T result;

      try
      {
        // Enum.Parse is case-sensitive here. Text that names no member falls back to the parsed
        // default, and the stored text is left unchanged.
        result = ((T)Enum.Parse(typeof(T), val));
      }
      catch
      {
        result = this.GetDefaultEnumParameter<T>(name);
      }

      return result;
    }

    public string GetDefaultParameter(string name)
    {
      return ((string[])m_DefaultParameters[name])[0];
    }

    public T GetDefaultEnumParameter<T>(string name)
    {
      return (T)Enum.Parse(typeof(T), ((string[])m_DefaultParameters[name])[0]);
    }

    public string[] GetDefaultParameterValues(string name)
    {
      return ((string[])m_DefaultParameters[name]);
    }

    public void Clear()
    {
      // Clears only current values; defaults stay, so later GetParameter calls reseed from them.
      // SettingsChanged is not touched.
      this.m_Parameters.Clear();
    }

    public bool Contains(string name)
    {
      return this.m_Parameters.ContainsKey(name);
    }
    #endregion

    #region Public Properties
    public Configuration HostingConfiguration
    {
      get { return this.m_HostingConfiguration; }
    }

    internal void Internal_SetParent(Configuration parent)
    {
      m_HostingConfiguration = parent;
    }

    // Explicit event seed...
    public void RaiseParameterChangedEvent(string name, string[] oldValue, string[] newValue)
    {
      this.RaiseParameterChangedEvent(this, new ParameterChangedEventArgs(name, oldValue, newValue));
    }

    /// <summary>
    /// Wraps the single strings in one-element arrays, giving handlers the same shape that
    /// SetParameter produces.
    /// </summary>
    public void RaiseParameterChangedEvent(string name, string oldValue, string newValue)
    {
      this.RaiseParameterChangedEvent(this, new ParameterChangedEventArgs(name, new string[] { oldValue }, new string[] { newValue }));
    }

    public bool SettingsChanged
    {
      get
      {
        return m_SettingsChanged;
      }
      set
      {
        m_SettingsChanged = value;
      }
    }
    #endregion

    #region ICloneable Members
    object ICloneable.Clone()
    {
      return this.Clone();
    }

    public Parameters Clone()
    {
      // The clone shares the hosting configuration and the value arrays themselves. Current values
      // are copied first, so the following SetDefaultParameter calls find them present and do not
      // reseed.
      Parameters clone = new Parameters(m_HostingConfiguration);
      IDictionaryEnumerator dic;

      lock (parametersLock)
      {
        // Maak kopie van parameters...
        dic = m_Parameters.GetEnumerator();
        dic.Reset();

        while (dic.MoveNext())
          clone.SetParameter(dic.Key as string, dic.Value as string[]);

        // Maak kopie van default parameters...
        dic = this.m_DefaultParameters.GetEnumerator();
        dic.Reset();

        while (dic.MoveNext())
          clone.SetDefaultParameter(dic.Key as string, dic.Value as string[]);
      }

      return clone;
    }

    public void SetAs(Parameters parameters)
    {
      // Names are collected first and changed afterwards, because assigning to the Hashtable while
      // its enumerator is active makes MoveNext throw.
      ArrayList changed = new ArrayList();
      IDictionaryEnumerator dic;

      lock (parametersLock)
      {
        dic = m_Parameters.GetEnumerator();
        dic.Reset();

        while (dic.MoveNext())
        {
          string u = (dic.Key as string);

          // Only names present in both instances are compared; names missing from either side are
          // neither added nor removed.
          if (parameters.Contains(u))
          {
            string[] a = (dic.Value as string[]);
            string[] b = parameters.GetParameterValues(u);

            bool settingChanged = true;

            if (a != null && b != null && a.Length == b.Length)
            {
              settingChanged = false;

              for (int i = 0; i < a.Length && settingChanged == false; i++)
              {
                if (a[i] != b[i])
                {
                  settingChanged = true;
                }
              }
            }

            if (settingChanged)
              changed.Add(u);
          }
        }

        foreach (string name in changed)
        {
          string[] oldValue = (m_Parameters[name] as string[]);
          string[] newValue = parameters.GetParameterValues(name);

          m_Parameters[name] = newValue;
          // Unlike SetParameter, this raises the event inside the lock and leaves SettingsChanged
          // unchanged.
          RaiseParameterChangedEvent(this, new ParameterChangedEventArgs(name, oldValue, newValue));
        }
      }
    }
    #endregion
  }
}
