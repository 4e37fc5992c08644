/*
 * Describes one uploaded file fragment: its file name and package path, external IDs for itself
 * and a drawing, geometry selection and bounding volume strings, sheet name, upload time and
 * whether it is the main file.
 */
using System;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewFragment
    {
        public string FileName
        {
            get;
            set;
        }

        public string ExternalID
        {
            get;
            set;
        }

        public string GeometrySelection
        {
            get;
            set;
        }

        public string BoundingVolume
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime UploadedDate
        {
            get;
            set;
        }

        public bool IsMainFile
        {
            get;
            set;
        }

        public string PackagePath
        {
            get;
            set;
        }

        public string SheetName
        {
            get;
            set;
        }

        public string DrawingExternalID
        {
            get;
            set;
        }
    }
}
