/*
 * Groups the building model, sheets, views and rooms for drawing export settings. Sheets and views
 * share the element type ViewFragment but are kept in separate lists. Which list an item sits in
 * is the only thing that separates the two.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingExportSettings
    {
        private ViewBuildingModel _buildingModel;

        private List<ViewFragment> _sheets;

        private List<ViewFragment> _views;

        /// <summary>
        /// Optional for a data-contract reader. Rooms stays null if the input leaves it out.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public List<ViewRoom> Rooms
        { get; set; }

        public ViewBuildingModel BuildingModel
        {
            get { return _buildingModel; }
            set { _buildingModel = value; }
        }

        public List<ViewFragment> Sheets
        {
            get {
                return _sheets;
            }
            set {
                _sheets = value;
            }
        }

        public List<ViewFragment> Views
        {
            get { return _views; }
            set { _views = value; }
        }
    }
}
