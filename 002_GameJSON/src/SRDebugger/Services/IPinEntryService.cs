/*
 * Declares a read-only keypad flag and two ShowPinEntry overloads, each taking a required digit
 * list, a message and a completion callback. The overload with blockInput is marked deprecated,
 * and that parameter is ignored.
 */
namespace SRDebugger.Services
{
    using System.Collections.Generic;

    public interface IPinEntryService
    {
        bool IsShowingKeypad { get; }
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool allowCancel = true);
        [System.Obsolete("blockInput param is deprecated (and ignored), please use overload without it.")]
        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput, bool allowCancel);
    }
}
