using System;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the events related to external commands.
    /// </summary>
    public class CommandEventArgs : EventArgs
    {
        private CommandType m_Type;
        private ExternalCommand m_Command;

        /// <summary>
        /// Creates a new instance of the <see cref="CommandEventArgs"/> class.
        /// </summary>
        /// <param name="type">Type of the command (pre or post).</param>
        /// <param name="command">Command to be executed.</param>
        public CommandEventArgs(CommandType type, ExternalCommand command)
        {
            // Neither argument is checked, so Command may be null. Handlers get the same command
            // object, and changes they make to its fields show through every other reference to
            // it.
            m_Command = command;
            m_Type = type;
        }

        /// <summary>
        /// Gets the command object.
        /// </summary>
        /// <value>A command.</value>
        public ExternalCommand Command
        {
            get { return m_Command; }
        }

        /// <summary>
        /// Gets type of executed command.
        /// </summary>
        /// <value>Type of command.</value>
        public CommandType Type
        {
            get { return m_Type; }
        }
    }
}
