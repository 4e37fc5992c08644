/*
 * Holds what a drawing export should cover: a building model plus lists of sheets, views and
 * rooms. It is plain data, and each list stays null until a sender assigns it.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingExportSettings
    {
        private ViewBuildingModel _BuildingModel;
        public ViewBuildingModel BuildingModel { get => _BuildingModel; set => _BuildingModel = value; }
        private List<ViewFragment> _Sheets;
        public List<ViewFragment> Sheets { get => _Sheets; set => _Sheets = value; }
        private List<ViewFragment> _Views;
        public List<ViewFragment> Views { get => _Views; set => _Views = value; }
        private List<ViewRoom> _Rooms;
        /// <summary>
        /// Marked as not required, so a payload may leave rooms out and the list stays null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get => _Rooms; set => _Rooms = value; }
    }
}
