/*
 * Records events raised during automation and keeps them in an untyped CollectionBase list. Each
 * event holds its plugin, rule, file, type, message and details, plus the local time it was
 * created. Events are found either by position or by their message text, and Swap exchanges two
 * stored events in place.
 */
using System;
using System.Collections;
using Dranefen.PluginsInterface.Automation;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A container class for storing information about events that occur during automation.
	/// </summary>
	public sealed class AutomationEvent
	{
		#region Fields
		
		private AutomationPluginBase sourcePlugin;
		private IRule sourceRule;
		private EventTypes eventType;
		private string message;
		private string sourceFile;
		private string details;
		private DateTime eventDate;
		
		#endregion
		
		#region Constructors
		
		public AutomationEvent(AutomationPluginBase sourcePlugin, IRule sourceRule, string sourceFile, EventTypes eventType, string message, string details)
		{
			this.details = details;
			this.sourcePlugin = sourcePlugin;
			this.sourceRule = sourceRule;
			this.sourceFile = sourceFile;
			this.eventType = eventType;
			this.message = message;
			// The timestamp is taken when the object is built, not supplied by the caller.
			this.eventDate = DateTime.Now;
		}
		
		#endregion
		
		#region Properties
		
		public AutomationPluginBase SourcePlugin{get{return this.sourcePlugin;}}
		public IRule SourceRule{get{return this.sourceRule;}}
		public string SourceFile{get{return this.sourceFile;}}
		public EventTypes EventType{get{return this.eventType;}}
		public string Message{get{return this.message;}}
		public DateTime EventDate{get{return this.eventDate;}}
		public string Details{get{return this.details;}}
		#endregion
	}

	public class AutomationEvents:CollectionBase
	{
		public void Add(AutomationEvent automationEvent)
		{
			List.Add(automationEvent);
		}

		public void Remove(AutomationEvent automationEvent)
		{
			List.Remove(automationEvent);
		}

		/// <summary>
		/// Positions come from IndexOf, which finds the first occurrence of each event. For
		/// example, with [A, B, C], Swap(A, C) gives indexes 0 and 2 and leaves [C, B, A].
		/// </summary>
		public void Swap(AutomationEvent x, AutomationEvent y)
		{
			// Either event missing from the list throws before anything is changed.
			if(!List.Contains(x))throw new Exception("The automation event " + x.ToString() + " is not located in this container.");
			if(!List.Contains(y))throw new Exception("The automation event " + y.ToString() + " is not located in this container.");
			int indexA = List.IndexOf(x);
			int indexB = List.IndexOf(y);
			AutomationEvent t = x;
			List[indexA] = List[indexB];
			List[indexB] = t;
		}

		/// <summary>
		/// The string is compared with each event's Message, not with its EventType; the first
		/// exact match is returned.
		/// </summary>
		public AutomationEvent this[string type]
		{
			get
			{
				try
				{
					return GetEvent(type);
				}
				catch (Exception) {throw;}
				
			}
		}

		public AutomationEvent this[int index]
		{
			get
			{
				return (AutomationEvent)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		private AutomationEvent GetEvent(string type)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (((AutomationEvent)List[i]).Message == type) {return (AutomationEvent)List[i];}
			}
			// Reached only when no message matches.
			throw new ArgumentOutOfRangeException(type.ToString(), "There is no automation event of the specified type.");
		}
	}
}
