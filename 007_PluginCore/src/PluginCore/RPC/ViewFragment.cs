/*
 * Describes one uploaded fragment of a model: its file name and external ID, a geometry selection
 * and bounding volume kept as strings, an upload time, whether it is the main file, a package
 * path, and the sheet name and external ID of a linked drawing. ViewBuildingModel.MainUpload holds
 * one of these. Each property just reads or writes its own private field.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewFragment
    {
        private string _fileName;
        private string _externalId;
        private string _geometrySelection;
        private string _boundingVolume; 
        private DateTime _uploadedDate; 
        private bool _isMainFile; 
        private string _packagePath;
        private string _sheetName; 
        private string _drawingExternalId;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public string ExternalID
        {
            get { return _externalId; }
            set { _externalId = value; }
        }
      
        public string GeometrySelection
        {
            get { return _geometrySelection; }
            set { _geometrySelection = value; }
        }
      
        public string BoundingVolume
        {
            get { return _boundingVolume; }
            set { _boundingVolume = value; }
        }

        /// <summary>
        /// Not nullable: if never set it keeps default(DateTime), which equals DateTime.MinValue,
        /// so a missing time cannot be told apart by a null check.
        /// </summary>
        public DateTime UploadedDate
        {
            get { return _uploadedDate; }
            set { _uploadedDate = value; }
        }
      
        public bool IsMainFile
        {
            get { return _isMainFile; }
            set { _isMainFile = value; }
        }
        
        public string PackagePath
        {
            get { return _packagePath; }
            set { _packagePath = value; }
        }
       
        public string SheetName
        {
            get { return _sheetName; }
            set { _sheetName = value; }
        }
      
        public string DrawingExternalID
        {
            get { return _drawingExternalId; }
            set { _drawingExternalId = value; }
        }
    }
}
