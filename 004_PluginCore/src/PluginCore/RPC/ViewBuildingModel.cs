/*
 * Describes a model attached to a building through BuildingID, with its own ID, name, external ID,
 * surroundings flag, file name and upload date. It links to one ViewFragment through MainUpload.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewBuildingModel
    {
        private int id;
        private int buildingId;
        private string name;
        private string externalId;
        private bool surroundings;
        private string fileName;
        /// <summary>
        /// Nullable here, unlike ViewFragment.UploadedDate, so null can mean no upload date rather
        /// than DateTime.MinValue.
        /// </summary>
        private DateTime? uploadedDate;
        private ViewFragment mainUpload;

        public int ID { get => id; set => id = value; }
        public int BuildingID { get => buildingId; set => buildingId = value; }
        public string Name { get => name; set => name = value; }
        public string ExternalID { get => externalId; set => externalId = value; }
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool Surroundings { get => surroundings; set => surroundings = value; }

        [DataMember(IsRequired = false)]
        public string FileName { get => fileName; set => fileName = value; }

        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate { get => uploadedDate; set => uploadedDate = value; }

        /// <summary>
        /// Holds a reference to a ViewFragment, and stays null until assigned.
        /// </summary>
        public ViewFragment MainUpload { get => mainUpload; set => mainUpload = value; }
    }
}
