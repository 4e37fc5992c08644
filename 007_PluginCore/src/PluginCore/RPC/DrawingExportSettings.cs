/*
 * Bundles a building model with lists of sheet, view and room entries into one drawing export
 * settings object in the RPC namespace.
 */
using System.Collections.Generic;
using System.Security.Policy;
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
