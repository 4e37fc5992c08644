// Stand-in for the host's UI event arguments.
using System;

namespace Autodesk.Revit.UI.Events
{
    public class RevitAPIPreEventArgs : EventArgs { }

    public class DialogBoxShowingEventArgs : RevitAPIPreEventArgs
    {
        public DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId; }
        public string DialogId { get; }
        internal int OverriddenResult { get; private set; }
        public bool OverrideResult(int resultCode) { OverriddenResult = resultCode; return true; }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        public TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message; }
        public string Message { get; }
    }

    public class IdlingEventArgs : EventArgs
    {
        public void SetRaiseWithoutDelay() { }
    }
}
