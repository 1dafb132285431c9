/*
 * Declares a settable enabled flag and a pin position for a trigger.
 */
namespace SRDebugger.Services
{
    using UnityEngine;

    public interface IDebugTriggerService
    {
        bool IsEnabled { get; set; }
        PinAlignment Position { get; set; }
    }
}
