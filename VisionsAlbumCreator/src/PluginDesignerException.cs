using System;

/// <summary>
/// No albums exception.
/// </summary>
[global::System.Serializable()]
public sealed class PluginDesignerException
    : System.Exception
{
    /// <summary>
    /// Instantiates the object.
    /// </summary>
    public PluginDesignerException()
    {
    }
    
    /// <summary>
    /// Gets the exception message.
    /// </summary>
    public override string Message
    {
        get
        {
            // The message is fixed and does not depend on any constructor input.
            return "No albums to display.";
        }
    }
}
