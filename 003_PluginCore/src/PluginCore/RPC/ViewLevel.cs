/*
 * Describes a level by name and external ID, with an elevation that may be null, the name and
 * external ID of a default drawing, and a user type.
 */
using System;

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ViewLevel
    {
        public String Name { get; set; }

        public String ExternalID { get; set; }

        public double? Elevation { get; set; }

        public string DefaultDrawingName { get; set; }

        public string DefaultDrawingExternalID { get; set; }

        public LevelUserTypeEnum UserType { get; set; }
    }
}
