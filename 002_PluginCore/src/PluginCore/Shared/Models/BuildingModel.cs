/*
 * Data holder pairing a building's external and file identifiers with its building, base and model
 * IDs and its display and file names.
 */
namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BuildingModel
    {
        public string ExternalID { get; set; }
        public string FileID { get; set; }
        public int BuildingID { get; set; }
        public int BuildingBaseID { get; set; }
        public int BuildingModelID { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
    }
}
