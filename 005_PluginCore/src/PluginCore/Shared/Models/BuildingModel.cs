/*
 * Plain settable record for one building model, holding its numeric building, base and model
 * identifiers alongside external, file and naming strings.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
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
