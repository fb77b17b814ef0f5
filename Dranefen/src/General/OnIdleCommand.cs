using System;
using System.Timers;

namespace Dranefen.General
{
   /// <summary>
   /// Raises Idle once Touch has not been called for longer than Interval; the timer polls every
   /// Interval and stops after firing.
   /// </summary>
   public sealed class OnIdleCommand
   {
      /// <summary>
      /// Interval in milliseconds
      /// </summary>
      public int Interval
      {
         get 
         {
            return interval;
         }
         set 
         {
            interval = value;
            // Polling rate follows the idle threshold, so the delay after the last Touch is
            // between one and two intervals.
            timerIdle.Interval = value;
         }
      }

      public OnIdleCommand()
      {
         // Overwritten by any Interval set; the field default of 100 is used for the idle check
         // until then.
         timerIdle.Interval = 500;
         timerIdle.Elapsed += new ElapsedEventHandler(onElapsed);
      }

      public OnIdleCommand(int interval) : this()
      {
         this.Interval = interval;
      }

      public OnIdleCommand(int interval, EventHandler idle) : this(interval)
      {
         this.Idle += idle;
      }

      void onElapsed(object sender, ElapsedEventArgs e)
      {
         int currentTime = Environment.TickCount;
         // Subtraction on TickCount stays correct across its wraparound because the int difference
         // wraps too.
         if ((currentTime - lastCallTime) > this.Interval)
         {
            // Stopped before raising so one idle period gives exactly one Idle event; the next
            // Touch restarts it.
            this.Stop();
            onIdle(this, EventArgs.Empty);
         }
      }

      private Timer timerIdle = new Timer();
      private int lastCallTime;
      private int interval = 100;

      public void Stop()
      {
         timerIdle.Stop();
         // Stopped fires on every Stop call, also when the timer was not running.
         onRaisedAndUnlocked(this, EventArgs.Empty);
      }

      /// <summary>
      /// Postpones the raising of the event by resetting
      /// the time-out value
      /// </summary>
      public void Touch()
      {
         // Updated before the check on Enabled so a restarted timer measures from this call.
         lastCallTime = Environment.TickCount;
         onTouched(this, EventArgs.Empty);

         if (!timerIdle.Enabled)
            timerIdle.Start();
      }
      /// <summary>
      /// Raises this event immediately.
      /// No idle time expected / elapse. Does not support
      /// unpausing the command.
      /// </summary>
      public void RaiseNow()
      {
         Stop();
         onIdle(this, EventArgs.Empty);
      }

      public event EventHandler Idle;
      private void onIdle(object sender, EventArgs e)
      {
         if (this.Idle != null)
         {
            this.Idle.Invoke(sender, e);
         }
      }

      /// <summary>
      /// The timer has been touched, even if the event was not raised yet
      /// </summary>
      public event EventHandler Touched;
      private void onTouched(object sender, EventArgs e)
      {
         if (this.Touched != null)
         {
            this.Touched.Invoke(sender, e);
         }
      }

      public event EventHandler Stopped;
      private void onRaisedAndUnlocked(object sender, EventArgs e)
      {
         if (this.Stopped != null)
         {
            this.Stopped.Invoke(sender, e);
         }
      }
   }
}
