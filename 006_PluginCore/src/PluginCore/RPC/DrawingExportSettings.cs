/*
 * Groups what a drawing export works on: the building model plus lists of sheets, views and rooms,
 * with rooms declared optional.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    public class DrawingExportSettings
    {
        public ViewBuildingModel BuildingModel { get; set; }
        public List<ViewFragment> Sheets { get; set; }
        public List<ViewFragment> Views { get; set; }
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get; set; }
    }
}
