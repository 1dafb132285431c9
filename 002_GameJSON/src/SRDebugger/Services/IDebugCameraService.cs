using UnityEngine;

#pragma warning disable 1591

namespace SRDebugger.Services
{
    /// <summary>
    /// Service for positioning the debug camera. Allowing it to render over other cameras.
    /// Used internally, shouldn't be overridden.
    /// </summary>
    public interface IDebugCameraService
    {
        /// <summary>
        /// Camera the debugger renders with, so that it draws over the other cameras.
        /// </summary>
        Camera Camera { get; }
    }
}
