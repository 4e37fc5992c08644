/*
 * Carries a building model's identifiers, name and file name as plain auto-properties, with string
 * ExternalID and FileID beside the integer building ids.
 */
namespace PluginCore.Shared.Models
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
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
