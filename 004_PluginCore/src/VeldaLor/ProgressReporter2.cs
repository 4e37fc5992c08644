/*
 * Implements IProgressReporter by reading the title and index from AppSession and passing start
 * and progress calls on to two internal delegates that the owning code assigns.
 */
using System;
using PluginCore.RPC;
using TalbeZa.SharedClientServices;

namespace VeldaLor
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ProgressReporter2 : IProgressReporter
    {
        #region Implement Interface Method
        public string GetTitle()
        {
            return AppSession.GetTokenValue();
        }

        public Nullable<int> GetIndex()
        {
            return AppSession.GetCurrentSiteId();
        }

        /// <summary>
        /// The page asks to close the program; the owner of the view decides what closes.
        /// </summary>
        public void Start()
        {
            CloseRequested?.Invoke();
        }

        public void UpdateProgress(double progress)
        {
            // Updates are dropped while no handler is attached, so progress reported before
            // ProgressChanged is set is lost.
            if (ProgressChanged == null) return;

            ProgressChanged(progress);
        }
        #endregion

        #region Private Delegate
        internal Action<double> ProgressChanged;
        internal Action CloseRequested;
        #endregion
    }
}
