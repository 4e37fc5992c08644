// Stand-in for the host's IFC exporter UI (BIM.IFC.Export.UI): the named IFC export
// configurations that the user keeps in Revit, and how one sets up the export options. This
// stand-in knows no built-in or saved configuration, so the map stays empty.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BIM.IFC.Export.UI
{
    public class IFCExportConfiguration
    {
        public string Name { get; set; } = "";
        public int ActiveViewId { get; set; } = -1;
        public bool IncludeSiteElevation { get; set; }

        /// <summary>Sets the options for an export of the given view.</summary>
        public void UpdateOptions(IFCExportOptions options, ElementId activeViewId)
        {
            options.FilterViewId = activeViewId;
        }
    }

    public class IFCExportConfigurationsMap
    {
        readonly Dictionary<string, IFCExportConfiguration> configurations = new Dictionary<string, IFCExportConfiguration>();

        public IEnumerable<IFCExportConfiguration> Values => configurations.Values;

        /// <summary>The host's built-in configurations: none in the stand-in.</summary>
        public void AddBuiltInConfigurations() { }

        /// <summary>The configurations saved in the host: none in the stand-in.</summary>
        public void AddSavedConfigurations() { }
    }
}
