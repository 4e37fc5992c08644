/*
 * Enables the Change Project button only while the service bridge returns non-null credentials.
 */
using System;

using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  public class ChangeProjectAvailability : IExternalCommandAvailability
  {
    public const String CHANGEPROJECT_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

    public bool IsCommandAvailable(UIApplication a, Autodesk.Revit.DB.CategorySet b)
        {
            return CadServiceBridge.GetCredentials() != null;
        }
    }
}
