/*
 * Declares pinning of option definitions with an optional order, unpinning one or all of them, and
 * a pinned-state query. An event carries the option and a bool on each pin-state change.
 */
namespace SRDebugger.Services
{
    using System;

    // ReSharper disable once InconsistentNaming
    public interface IPinnedUIService
    {
        bool IsProfilerPinned { get; set; }

        event Action<OptionDefinition, bool> OptionPinStateChanged;

        void Pin(OptionDefinition option, int order = -1);
        void Unpin(OptionDefinition option);
        void UnpinAll();

        bool HasPinned(OptionDefinition option);
    }
}
