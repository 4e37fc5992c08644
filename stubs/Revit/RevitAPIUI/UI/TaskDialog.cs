// Stand-in for the host's TaskDialog: writes the dialog to the console and answers with the
// first of its buttons (or Ok), as a user who accepts the default would.
using System;

namespace Autodesk.Revit.UI
{
    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }
        public string Title { get; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Ok;

        public TaskDialogResult Show()
        {
            Console.WriteLine("[TaskDialog] " + Title + ": " + MainInstruction + (string.IsNullOrEmpty(MainContent) ? "" : " " + MainContent));
            return FirstResult(CommonButtons);
        }

        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, TaskDialogCommonButtons.Ok);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
            => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        static TaskDialogResult FirstResult(TaskDialogCommonButtons b)
            => b.HasFlag(TaskDialogCommonButtons.Ok) ? TaskDialogResult.Ok
             : b.HasFlag(TaskDialogCommonButtons.Yes) ? TaskDialogResult.Yes
             : b.HasFlag(TaskDialogCommonButtons.Close) ? TaskDialogResult.Close
             : TaskDialogResult.Cancel;
    }
}
