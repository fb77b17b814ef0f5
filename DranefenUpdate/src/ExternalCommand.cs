using System;
using System.Diagnostics;

namespace Dranefen.Update
{
    /// <summary>
    /// Represents a command that can be sent to Operating System for execution.
    /// </summary>
    [Serializable]
    public sealed class ExternalCommand
    {
        /// <summary>
        /// The title of the command operation.
        /// </summary>
        public string Title;
        /// <summary>
        /// The file name (full path) of the file to be executed.
        /// </summary>
        public string Filename;
        /// <summary>
        /// Arguments to be passed to executed module.
        /// </summary>
        public string Arguments;
        /// <summary>
        /// Indicates whether to wait until process completes execution.
        /// </summary>
        public bool Wait = false;
        /// <summary>
        /// Maximum amount of time to wait untiil process completes. Default is 30 seconds.
        /// </summary>
        public int Timeout = 30000;

        /// <summary>
        /// Creates a new instance of the <c>ExternalCommand</c> class.
        /// </summary>
        public ExternalCommand()
        {

        }

        /// <summary>
        /// Creates a new instance of the <c>ExternalCommand</c> class.
        /// </summary>
        /// <param name="title">The title of the command operation.</param>
        /// <param name="filename">The file name (full path) of the file to be executed.</param>
        /// <param name="arguments">Arguments to be passed.</param>
        /// <param name="wait">Indicates whether to wait until process completes execution.</param>
        /// <param name="timeout">Timeout (in miliseconds).</param>
        public ExternalCommand(string title, string filename, string arguments, 
            bool wait, int timeout)
        {
            Title = title;
            Filename = filename;
            Arguments = arguments;
            Wait = wait;
            Timeout = timeout;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute()
        {
            // Process.Start can return null when no new process is started, and the wait is
            // skipped then. Without Wait the call returns right after the launch.
            Process p = Process.Start(new ProcessStartInfo(Filename, Arguments));
            if (Wait)
            {
                if (p != null)
                {
                    // Timeout is in milliseconds (30000 is 30 seconds). The result is ignored: a
                    // process still running afterwards is left running and Execute returns anyway.
                    p.WaitForExit(Timeout);
                }
            }
        }
    }
}
