using System.Collections.Generic;

namespace PluginCore.Interfaces
{
    internal interface IViewManager<TView, TIdentifier>
    {
        TView GetView();
        /// <summary>
        /// Generic over the view type and the identifier type, so one manager works across CAD
        /// programs.
        /// </summary>
        void UpdateView(TView view, CommentRequest<TIdentifier> args);
        void SetSelection(ICollection<TIdentifier> args);
        void SetOrientation(TView view);
    }
}
