/*
 * Collects distinct items from any thread and reports them in one batch after additions stop for a
 * while. Add stores the item, stamps Environment.TickCount and starts a System.Timers.Timer. Each
 * timer tick runs OnIdle, which compares the time since the last Add with Interval. Once that gap
 * is exceeded, the timer stops, the items are copied, Update is raised and the copied items are
 * removed, so the next Add starts a new cycle. List access and the time stamp are guarded by
 * m_SyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Collections;

namespace Dranefen.General
{
  /// <summary>
  /// Collects distinct items and raises Update once no Add has happened for longer than Interval
  /// milliseconds, then drops the items it reported.
  /// </summary>
  public sealed class OnIdleUpdateList<T> : IEnumerable<T>
  {
    #region Private Variables
    /// <summary>
    /// Ticks every Interval milliseconds on a thread-pool thread while enabled, so Update handlers
    /// called from OnIdle run on that thread, not on the caller's.
    /// </summary>
    private System.Timers.Timer timer;
    private List<T> list = new List<T>();
    private readonly object m_SyncRoot = new object();
    /// <summary>
    /// Environment.TickCount of the most recent Add. Int subtraction in OnIdle still gives the
    /// right gap when the counter wraps.
    /// </summary>
    private int m_LastChangeTicks;
    private int m_Interval = 500;
    #endregion

    #region Constructors
    public OnIdleUpdateList()
    {
      // Configure an idle update timer.
      this.timer = new System.Timers.Timer();
      this.timer.Interval = (double)m_Interval;
      this.timer.Elapsed += new ElapsedEventHandler(OnIdle);
    }
    #endregion

    #region Private Methods
    private void OnIdle(object sender, ElapsedEventArgs e)
    {
      int currentTicks = Environment.TickCount;
      int lastChangeTicks;
      lock (m_SyncRoot)
        lastChangeTicks = m_LastChangeTicks;

      // Example with Interval 500: an Add at tick 1000 and a tick near 1500 give a gap of 500,
      // which is not greater, so nothing happens. The next tick, near 2000, gives 1000 and the
      // batch is reported. A batch therefore arrives between one and two intervals after the last
      // Add.
      if ((currentTicks - lastChangeTicks) > Interval)
      {
        // Stopped before raising Update, so further ticks do not start overlapping OnIdle runs
        // while handlers are busy.
        this.timer.Stop();

        List<T> reported;
        lock (m_SyncRoot)
          reported = new List<T>(this.list);

        RaiseUpdateEvent(this, EventArgs.Empty);

        // Removing only the reported items after the event lets handlers still enumerate the
        // collected items, and keeps items added meanwhile for the next update.
        lock (m_SyncRoot)
          foreach (T item in reported)
            this.list.Remove(item);
      }
    }

    private void StartUpdateTimer()
    {
      if (!this.timer.Enabled)
        this.timer.Start();
    }

    private void StopUpdateTimer()
    {
      if (this.timer.Enabled)
        this.timer.Stop();
    }
    #endregion

    #region Public Properties
    public int Interval
    {
      get { return this.m_Interval; }
      set 
      { 
        // The timer rejects zero or negative intervals, so value must be positive.
        this.m_Interval = value;
        this.timer.Interval = value; 
      }
    }

    public int Count
    {
      get { lock (m_SyncRoot) return this.list.Count; }
    }
    #endregion

    #region Public Methods
    public void Add(T item)
    {
      lock (m_SyncRoot)
      {
        // Duplicates are ignored, but the time stamp is still refreshed, so adding an item again
        // postpones the update.
        if (!list.Contains(item))
          this.list.Add(item);

        m_LastChangeTicks = Environment.TickCount;

        if (!this.timer.Enabled)
          StartUpdateTimer();
      }
    }

    public void Remove(T item)
    {
      lock (m_SyncRoot)
        if (this.list.Contains(item))
          this.list.Remove(item);
    }

    public void Clear()
    {
      lock (m_SyncRoot)
        this.list.Clear();
    }

    /// <summary>
    /// Cancelled handlers still see the pending items, because the list is cleared only after the
    /// event.
    /// </summary>
    public void Cancel()
    {
      StopUpdateTimer();
      RaiseCancelledEvent(this, EventArgs.Empty);
      lock (m_SyncRoot)
        this.list.Clear();
    }

    /// <summary>
    /// Raises Update on the caller's thread and leaves the items in the list. They are reported
    /// again by the next idle update after another Add.
    /// </summary>
    public void UpdateNow()
    {
      StopUpdateTimer();
      RaiseUpdateEvent(this, EventArgs.Empty);
    }

    public bool Contains(T item)
    {
      lock (m_SyncRoot)
        return this.list.Contains(item);
    }

    #endregion

    #region Public Events
    EventHandler ev_Update;
    /// <summary>
    /// Add and remove swap the delegate with Interlocked.CompareExchange and retry if another
    /// thread replaced it between the read and the swap, so concurrent subscriptions are not lost.
    /// </summary>
    public event EventHandler Update
    {
      add
      {
        EventHandler handler = this.ev_Update;
        EventHandler check;
        do
        {
          check = handler;
          EventHandler value2 = (EventHandler)System.Delegate.Combine(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ev_Update, value2, check);
        }
        while ((object)handler != (object)check);
      }
      remove
      {
        EventHandler handler = this.ev_Update;
        EventHandler check;
        do
        {
          check = handler;
          EventHandler value2 = (EventHandler)System.Delegate.Remove(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ev_Update, value2, check);
        }
        while ((object)handler != (object)check);
      }
    }

    private void RaiseUpdateEvent(object sender, EventArgs e)
    {
      if (this.ev_Update != null)
      {
        this.ev_Update(sender, e);
      }
    }

    EventHandler ev_Cancelled;
    public event EventHandler Cancelled
    {
      add
      {
        EventHandler handler = this.ev_Cancelled;
        EventHandler check;
        do
        {
          check = handler;
          EventHandler value2 = (EventHandler)System.Delegate.Combine(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ev_Cancelled, value2, check);
        }
        while ((object)handler != (object)check);
      }
      remove
      {
        EventHandler handler = this.ev_Cancelled;
        EventHandler check;
        do
        {
          check = handler;
          EventHandler value2 = (EventHandler)System.Delegate.Remove(check, value);
          handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ev_Cancelled, value2, check);
        }
        while ((object)handler != (object)check);
      }
    }

    private void RaiseCancelledEvent(object sender, EventArgs e)
    {
      if (this.ev_Cancelled != null)
      {
        this.ev_Cancelled(sender, e);
      }
    }
    #endregion

    #region IEnumerable<T> Members
    /// <summary>
    /// Returns an enumerator over a copy taken under the lock, so callers can enumerate while other
    /// threads add or remove items.
    /// </summary>
    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      List<T> items;
      lock (m_SyncRoot)
        items = new List<T>(this.list);
      return items.GetEnumerator();
    }
    #endregion

    #region IEnumerable Members
    IEnumerator IEnumerable.GetEnumerator()
    {
      List<T> items;
      lock (m_SyncRoot)
        items = new List<T>(this.list);
      return ((IEnumerable)items).GetEnumerator();
    }
    #endregion
  }
}
