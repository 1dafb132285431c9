/*
 * Declares the handler type that receives the console service that changed.
 */
using SRF;

namespace SRDebugger.Services
{
    public delegate void ConsoleUpdatedEventHandler(IConsoleService console);
}
