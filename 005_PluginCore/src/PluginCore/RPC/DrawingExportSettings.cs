/*
 * Lists what a drawing export covers: one building model plus sheet, view and room selections.
 * Rooms is marked optional for serialization.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingExportSettings
    {
        public ViewBuildingModel BuildingModel { get; set; }

        public List<ViewFragment> Sheets { get; set; }

        public List<ViewFragment> Views { get; set; }
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get; set; }
    }
}
