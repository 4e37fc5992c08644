using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Timers;

using PluginCore.Interfaces;
using PluginCore.RPC;

namespace PluginCore.Interfaces
{
  /// <summary>
  /// Interface for classes that handles operations of a view
  /// </summary>
  /// <typeparam name="TView">Type of the view</typeparam>
  /// <typeparam name="TIdentifier">Type of the unique identifier used for e.g. rooms, levels or objects</typeparam>
  internal interface IViewManager<TView, TIdentifier>
  {
    /// <summary>
    /// Gets the active view of the implemented type
    /// </summary>
    TView GetView();

    /// <summary>
    /// Updates a view of the implemented type.
    /// </summary>
    /// <param name="view">The view to update.</param>
    /// <param name="args">Update parameters</param>
    void UpdateView(TView view, ExportRequest<TIdentifier> args);

    /// <summary>
    /// Sets the selected elements by their unique identifiers.
    /// </summary>
    /// <param name="args">The unique identifiers of the elements to select</param>
    void SetSelection(ICollection<TIdentifier> args);

    /// <summary>
    /// Sets the orientation of the implemented view type.
    /// </summary>
    void SetOrientation(TView view);
  }
}
