/*
 * Enables the Box Commenting button only for a non-family document while the comments pane's
 * controlled application exists and the pane is not already shown.
 */
using System;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  public class BoxCommentsAvailability : IExternalCommandAvailability
  {
    public const String CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";


    public bool IsCommandAvailable(UIApplication applicationData, Autodesk.Revit.DB.CategorySet selectedCategories)
    {
      // The null-safe chain disables the button when there is no active UI document, no active
      // view, or no document.
      if (applicationData.ActiveUIDocument?.ActiveView?.Document == null)
      {
        return false;
      }

      if (applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument ||
          CommentsPaneApplication.ControlledApplication == null)
      {
        return false;
      }

      try
      {
        return !CommentsPaneApplication.ControlledApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId).IsShown(); 
      }
      catch
      {
        // ignore, can happen if fail, simply defaults to true
      }

      return true;
    }
  }
}
