using System;
using System.Windows.Forms;
using System.Threading;

namespace Dranefen.General.Controls
{
	/// <summary>
	/// Represents a control that can be used to indicate a settings change within some
	/// application logic and events can be configured via speed and synchronicity.
	/// </summary>
	public class SynchronizedSettingsControl : UserControl
	{
		// Events...
		public event EventHandler SettingChanged;
		/// <summary>
		/// Raised at once on each change, before the delayed SettingChanged event.
		/// </summary>
		public event EventHandler SettingChanging;

		protected virtual void OnSettingChanged(object sender, EventArgs e)
		{
			if (SettingChanged != null)
			{
				SettingChanged(sender, e);
			}
		}
		protected virtual void OnSettingChanging(object sender, EventArgs e)
		{
			if (SettingChanging != null)
			{
				SettingChanging(sender, e);
			}
		}

		// Installed timer...
		private System.Threading.Timer m_SettingsTimer = null;

		// Locks all events from being called...
		private bool m_EventLock = false;

		/// <summary>
		/// The amount of time in milliseconds before the <see cref="SettingChanged"/> event is raised.
		/// </summary>
		private int m_SettingsEventDelay = 250;

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizedSettingsControl"/> class.
		/// </summary>
		public SynchronizedSettingsControl()
		{
		}

		/// <summary>
		/// Initiates the <see cref="SettingChanged"/>
		/// </summary>
		public void InitiateSettingChangedEvent()
		{
			// If a timer already exists, dispose of it since the event is not to be called
			if (m_SettingsTimer != null)
				m_SettingsTimer.Dispose();

			// The pending timer is cancelled even while events are suspended, so suspending drops
			// any SettingChanged that has not fired yet.
			if (!m_EventLock)
			{
				// Raise the setting changing event
				OnSettingChanging(this, EventArgs.Empty);

				// Run the timer
				m_SettingsTimer = new System.Threading.Timer(delegate
				{
					// Perform callback
					OnSettingChanged(this, EventArgs.Empty);

					// Assume the timer was disposed by OnSettingChanged callback..
					m_SettingsTimer = null;
				}, null, m_SettingsEventDelay, -1);
			}
		}

		public void SuspendEvents()
		{
			m_EventLock = true;
		}

		public void ResumeEvents()
		{
			ResumeEvents(false);
		}

		public void ResumeEvents(bool raiseChangedEvent)
		{
			m_EventLock = false;

			// Resuming does not replay changes made while suspended; pass true to raise one
			// combined event.
			if (raiseChangedEvent)
				InitiateSettingChangedEvent();
		}

		/// <summary>
		/// Performs reset operations (as defined in a derived class) on the settings.
		/// </summary>
		public virtual void ResetSettings()
		{
		}

		/// <summary>
		/// Resets the event calls so that the <see cref="SynchronizedSettingsControl.InitiateSettingChangedEvent"/> does not call the <see cref="SynchronizedSettingsControl.SettingChanged"/> event.
		/// </summary>
		public void ResetEventCalls()
		{
			if (m_SettingsTimer != null)
				m_SettingsTimer.Dispose();

			m_SettingsTimer = null;
		}

		/// <summary>
		/// Gets or sets the <see cref="SettingChanged"/> delay in milliseconds.
		/// </summary>
		public int SettingsEventDelay
		{
			get
			{
				return m_SettingsEventDelay;
			}
			set
			{
				// Set private member
				m_SettingsEventDelay = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control can reset settings.
		/// </summary>
		public virtual bool CanResetSettings
		{
			get
			{
				// Base class cannot reset
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="SettingChanged"/> event is pending due to the setting 
		/// event delay being greater than zero.
		/// </summary>
		public bool SettingIsChanging
		{
			get
			{
				// This stays true after the event has fired if the handler throws before the field
				// is cleared.
				return (m_SettingsTimer != null);
			}
		}

		/// <summary>
		/// Gets a value indicating whether all settings have been set to their neutral or default state.
		/// </summary>
		/// <remarks>
		/// A <b>setting</b> is considered in it's "neutral" or "default" state when it will essentially do nothing.
		/// For example; in a window relocation tool, the parameters latitude and longitude would be set to 0,0 in
		/// it's neutral state; in an image processing tool, the value of a color would be "255,255,255" in its neutral
		/// state.
		/// </remarks>
		public virtual bool IsSettingsNeutral
		{
			get
			{
				// Assume...
				return false;
			}
		}
	}
}
