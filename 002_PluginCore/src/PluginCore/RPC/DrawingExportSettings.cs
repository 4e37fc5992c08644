/*
 * Carries the choices for a drawing export over RPC: the building model, the sheets and views to
 * export as ViewFragment lists, and optionally the rooms. All members are plain get/set properties
 * without checks.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingExportSettings
    {
        private ViewBuildingModel buildingModel;
        public ViewBuildingModel BuildingModel { get => buildingModel; set => buildingModel = value; }

        private List<ViewFragment> sheets;
        public List<ViewFragment> Sheets { get => sheets; set => sheets = value; }

        private List<ViewFragment> views;
        public List<ViewFragment> Views { get => views; set => views = value; }

        /// <summary>
        /// Marked optional, so input without it deserializes and this list stays null.
        /// </summary>
        private List<ViewRoom> rooms;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get => rooms; set => rooms = value; }
    }
}
