/*
 * Event data for queued-thread notifications. The base class carries the IQueuedThread involved,
 * and the derived class adds an Exception that can still be replaced after construction.
 */
using System;
using System.Threading;

namespace Dranefen.General.Threading
{
  public class QueuedThreadEventArgs : EventArgs
  {
    IQueuedThread qThread;

    public QueuedThreadEventArgs(IQueuedThread thread)
    {
      qThread = thread;
    }

    public IQueuedThread Thread
    {
      get { return qThread; }
    }
  }

  public sealed class QueuedThreadExceptionEventArgs : QueuedThreadEventArgs
  {
    Exception exception;

    public QueuedThreadExceptionEventArgs(IQueuedThread thread, Exception exception)
      : base(thread)
    {
      this.exception = exception;
    }

    public Exception Exception
    {
      get { return this.exception; }
      set { this.exception = value; }
    }
  }
}
