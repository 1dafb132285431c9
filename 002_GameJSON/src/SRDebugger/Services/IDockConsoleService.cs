/*
 * Declares settable members for a console's visibility, expanded state and alignment.
 */
namespace SRDebugger.Services
{
    using UnityEngine;

    public interface IDockConsoleService
    {
        bool IsVisible { get; set; }
        bool IsExpanded { get; set; }
        ConsoleAlignment Alignment { get; set; }
    }
}
