/*
 * Describes one uploaded file with its name, external ID, geometry selection and bounding volume
 * as strings, a non-nullable upload time, a package path, a sheet name, the linked drawing's
 * external ID and a main-file flag.
 */
using System;


namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ViewFragment
    {
        public String FileName { get; set; }

        public String ExternalID { get; set; }

        public String GeometrySelection { get; set; }

        public String BoundingVolume  { get; set; }

        public DateTime UploadedDate { get; set; }

        public bool IsMainFile { get; set; }

        public String PackagePath { get; set; }

        public String SheetName { get; set; }

        public String DrawingExternalID { get; set; }
    }
}
