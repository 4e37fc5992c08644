/*
 * Plain settable record for one model: its own ID, the ID of its building, a name and external ID,
 * a surroundings flag, an optional file name and upload time, and the ViewFragment of its main
 * upload. Each property only reads or writes its private field, with no checks or defaults.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// View for Non-Revit file. Instantiated when getting information back from the server in a request for information.
    /// </summary>
    [ComVisible(false)]
    public class ViewBuildingModel
    {
        private int _id;
        private int _buildingId;
        private string _name;
        private string _externalId;
        private bool _surroundings; 
        private string _fileName; 
        /// <summary>
        /// Nullable, so a missing upload time reads as null rather than DateTime.MinValue, unlike
        /// the non-nullable ViewFragment.UploadedDate.
        /// </summary>
        private System.Nullable<DateTime> _uploadedDate; 

       
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int BuildingID
        {
            get { return _buildingId; }
            set { _buildingId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ExternalID
        {
            get { return _externalId; }
            set { _externalId = value; }
        }

        /// <summary>
        /// Stays false unless set.
        /// </summary>
        public bool Surroundings
        {
            get { return _surroundings; }
            set { _surroundings = value; }
        }
       
        [DataMember(IsRequired = false)]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get { return _uploadedDate; }
            set { _uploadedDate = value; }
        }

       
        /// <summary>
        /// Nests the fragment record for the main upload; it is null until assigned, since no
        /// instance is created here.
        /// </summary>
        public ViewFragment MainUpload
        {
            get { return _mainUpload; }
            set { _mainUpload = value; }
        }

        private ViewFragment _mainUpload;
    }
}
