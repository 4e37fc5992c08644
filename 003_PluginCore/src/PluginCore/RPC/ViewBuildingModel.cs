/*
 * Describes a model that belongs to a building through BuildingID, with an external ID, a
 * surroundings flag, an optional file name, an upload date that can be null, and its main upload
 * as a ViewFragment.
 */
using System;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuildingModel
    {

        public int ID { get; set; }

        public int BuildingID { get; set; }

        public String Name { get; set; }

        public String ExternalID { get; set; }

        public bool Surroundings { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public string FileName { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public DateTime? UploadedDate { get; set; }

        public ViewFragment MainUpload { get; set; }
    }
}
