/*
 * Describes one uploaded file part: file name, external ID, geometry selection and bounding volume
 * strings, upload date, main-file flag, package path, sheet name and a drawing external ID. Every
 * property only stores and returns its own field, with no checks or conversion.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewFragment
    {
        private string fileName;
        private string externalId;
        private string geometrySelection;
        private string boundingVolume;
        /// <summary>
        /// A non-nullable DateTime, so an unset fragment reports DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime uploadedDate;
        private bool isMainFile;
        private string packagePath;
        private string sheetName;
        private string drawingExternalId;

        public string FileName { get => fileName; set => fileName = value; }
        public string ExternalID { get => externalId; set => externalId = value; }
        public string GeometrySelection { get => geometrySelection; set => geometrySelection = value; }
        public string BoundingVolume { get => boundingVolume; set => boundingVolume = value; }
        public DateTime UploadedDate { get => uploadedDate; set => uploadedDate = value; }
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool IsMainFile { get => isMainFile; set => isMainFile = value; }
        public string PackagePath { get => packagePath; set => packagePath = value; }
        public string SheetName { get => sheetName; set => sheetName = value; }
        public string DrawingExternalID { get => drawingExternalId; set => drawingExternalId = value; }
    }
}
