/*
 * Carries site limits and usage counts for building polygons and drawings, along with three on/off
 * switches. The class has no logic that compares a used count against its maximum.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is for passing the site restrictions.
    /// </summary>
    [ComVisible(false)]
    public class SiteRestrictions
    {
        private int _maxBuildingPolygons;
        private int _usedBuildingPolygons;
        private int _maxDrawings;
        private int _usedDrawings;
        private bool _isElementUploadEnabled;
        private bool _isSurroundingUploadEnabled;
        private bool _isLevelsAllowed;

        /// <summary>
        /// The max and used counts are independent ints that default to zero. Nothing here keeps a
        /// used count at or below its maximum.
        /// </summary>
        public int MaxBuildingPolygons { get { return _maxBuildingPolygons; } set { _maxBuildingPolygons = value; } }
        public int UsedBuildingPolygons { get { return _usedBuildingPolygons; } set { _usedBuildingPolygons = value; } }
        public int MaxDrawings { get { return _maxDrawings; } set { _maxDrawings = value; } }
        public int UsedDrawings { get { return _usedDrawings; } set { _usedDrawings = value; } }
        /// <summary>
        /// HasElements and Surroundings are backed by _isElementUploadEnabled and
        /// _isSurroundingUploadEnabled.
        /// </summary>
        public bool HasElements { get { return _isElementUploadEnabled; } set { _isElementUploadEnabled = value; } }
        public bool Surroundings { get { return _isSurroundingUploadEnabled; } set { _isSurroundingUploadEnabled = value; } }
        /// <summary>
        /// IsRequired = false lets LevelsAllowed be absent from incoming data, in which case it
        /// stays false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool LevelsAllowed { get { return _isLevelsAllowed; } set { _isLevelsAllowed = value; } }
    };
}
