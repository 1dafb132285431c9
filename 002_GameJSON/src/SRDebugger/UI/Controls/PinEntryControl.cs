/*
 * Callback that receives the entered digits and whether entry was cancelled.
 */
namespace SRDebugger.UI.Controls
{
    using System.Collections.Generic;

    public delegate void PinEntryControlCallback(IList<int> result, bool didCancel);
}
