/*
 * Plain data holder identifying a building model by its external and file IDs and its building,
 * base building and model IDs, plus a name and file name.
 */
namespace PluginCore.Shared.Models
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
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
