/*
 * Groups what a drawing export works from: a building model, the sheets and views as ViewFragment
 * lists, and the rooms.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingExportSettings
    {
        ViewBuildingModel _BuildingModel;
        List<ViewFragment> _Sheets;
        List<ViewFragment> _Views;
        List<ViewRoom> _Rooms;

        public ViewBuildingModel BuildingModel { get { return _BuildingModel; } set { _BuildingModel = value; } }

        public List<ViewFragment> Sheets { get { return _Sheets; } set { _Sheets = value; } }

        public List<ViewFragment> Views { get { return _Views; } set { _Views = value; } }

        /// <summary>
        /// Marked optional, so Rooms may be null when a payload has none.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms { get { return _Rooms; } set { _Rooms = value; } }
    }
}
