using SRDebugger.UI.Controls;
using SRDebugger.UI.Other;
using SRF;
using SRF.Service;

#pragma warning disable 1591

namespace SRDebugger
{
    /// <summary>
    /// A delegate to be called when a change of visibility is triggered,
    /// the delegate will be called after the visibility change has been made.
    /// </summary>
    /// <param name="isVisible">True if the debugger is now showing.</param>
    public delegate void VisibilityChangedDelegate(bool isVisible);

    /// <summary>
    /// Custom delegate to handle button presses from the options editor.
    /// </summary>
    public delegate void ActionCompleteCallback(bool success);

    /// <summary>
    /// Built-in debug panel tabs that can be passed to OpenTab.
    /// </summary>
    public enum DefaultTabs
    {
        SystemInformation,
        Options,
        Console,
        Profiler,
        BugReporter
    }

    /// <summary>
    /// Specify which end of the screen the console will be placed on.
    /// </summary>
    public enum ConsoleAlignment
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Stores version information and values.
    /// </summary>
    public static class VersionInfo
    {
        /// <summary>
        /// Version string of the bundled debugger library.
        /// </summary>
        public const string Version = "1.7.0";
    }
}
