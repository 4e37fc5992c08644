namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuildingModel
    {
        public int ID { get; set; }
        public int BuildingID { get; set; }
        public string Name { get; set; }
        public string ExternalID { get; set; }

        public bool Surroundings { get; set; }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string FileName { get; set; }
        /// <summary>
        /// Nullable, so a model with no recorded upload reports null rather than DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public System.DateTime? UploadedDate { get; set; }
        /// <summary>
        /// Has no initializer and stays null until a fragment is assigned, so guard before reading
        /// its members.
        /// </summary>
        public ViewFragment MainUpload { get; set; }
    }
}
