using System;
using PluginCore.RPC;
using TalbeZa.SharedClientServices;

namespace VeldaLor
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ProgressReporter2 : IProgressReporter
    {
        #region Implement Interface Method
        public string GetLabel()
        {
            return AppInfo.gkl();
        }

        public Nullable<int> GetCount()
        {
            return AppInfo.glm();
        }

        /// <summary>
        /// Raising nothing when no callback is attached keeps reporting optional for callers.
        /// </summary>
        public void SetProgress(double progress)
        {
            if (ProgressChanged == null) return;

            // The value is passed through unchanged, with no range check.
            ProgressChanged(progress);
        }
        #endregion

        #region Private Delegate
        internal Action<double> ProgressChanged;
        #endregion
    }
}
