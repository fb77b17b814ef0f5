using System;

/// <summary>
/// Raised by a DownloadTask when its photo was sent.
/// </summary>
public sealed class CompletionEventArgs : EventArgs
{
}

/// <summary>
/// Tells that the account already holds the photo; DownloadDialog counts it as a duplicate.
/// </summary>
public sealed class FailureEventArgs : EventArgs
{
}

/// <summary>
/// Raised by a DownloadTask when its photo could not be read or sent and was skipped.
/// </summary>
public sealed class SkipEventArgs : EventArgs
{
}
