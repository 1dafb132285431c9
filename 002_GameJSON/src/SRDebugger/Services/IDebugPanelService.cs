using System;
using UnityEngine;

#pragma warning disable 1591

namespace SRDebugger.Services
{
    public interface IDebugPanelService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <remarks>
        /// Will return false if the debugger is not loaded.
        /// </remarks>
        bool IsVisible { get; set; }

        /// <summary>
        /// Nullable, so it can represent the case where no tab is active.
        /// </summary>
        DefaultTabs? ActiveTab { get; }

        /// <summary>
        /// The bool argument tells whether the panel is now visible.
        /// </summary>
        event Action<IDebugPanelService, bool> VisibilityChanged;

        /// <summary>
        /// Unloads the debugger.
        /// </summary>
        void Unload();

        /// <summary>
        /// Opens the panel on the chosen built-in tab.
        /// </summary>
        void OpenTab(DefaultTabs tab);
    }
}
