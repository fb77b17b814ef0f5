namespace Dranefen.General
    {
    #region NameSpaces

    using System;

    #endregion

    /// <summary>
    /// Represents the method that will handle a thread started in blocking mode.
    /// </summary>
    public delegate void InvokeHandler();

    /// <summary>
    /// Represents the method that will handle a thread started in blocking mode (with return value).
    /// </summary>
    public delegate T InvokeHandler<T>();

    /// <summary>
    /// Represents the method that will handle a thread started in blocking mode.
    /// </summary>
    public delegate void ParameterizedInvokeHandler(params Object[] args);

    /// <summary>
    /// Represents the method that will handle a thread started in blocking mode (with return value).
    /// </summary>
    public delegate T ParameterizedInvokeHandler<T>(params Object[] args);
    }
