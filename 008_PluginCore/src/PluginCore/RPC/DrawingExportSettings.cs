/*
 * Groups the building model with the sheet, view and room lists chosen for a drawing export; each
 * member only stores its value.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingExportSettings
    {
        private ViewBuildingModel _BuildingModel;        
        public ViewBuildingModel BuildingModel
        {
            get { return _BuildingModel; }
            set { _BuildingModel = value; }
        }
        
        /// <summary>
        /// Sheets and Views share the ViewFragment type, so here the list an item sits in is what
        /// separates a sheet from a view.
        /// </summary>
        private List<ViewFragment> _Sheets;
        public List<ViewFragment> Sheets
        {
            get { return _Sheets; }
            set { _Sheets = value; }
        }

        private List<ViewFragment> _Views;
        public List<ViewFragment> Views
        {
            get { return _Views; }
            set { _Views = value; }
        }

        private List<ViewRoom> _Rooms;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms
        {
            get { return _Rooms; }
            set { _Rooms = value; }
        }
    }
}
