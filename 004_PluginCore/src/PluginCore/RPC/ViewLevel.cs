/*
 * Describes a level by name, external ID, optional elevation, default drawing name and external
 * ID, and a LevelUserTypeEnum user type, each stored as given.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewLevel
    {
        private string name;
        private string externalId;
        /// <summary>
        /// Nullable, so a level with no elevation keeps null instead of 0.
        /// </summary>
        private double? elevation;
        private string defaultDrawingName;
        private string defaultDrawingExternalId;
        /// <summary>
        /// Until set, holds default(LevelUserTypeEnum), the enum's zero value.
        /// </summary>
        private LevelUserTypeEnum userType;

        public string Name { get => name; set => name = value; }
        public string ExternalID { get => externalId; set => externalId = value; }
        public double? Elevation { get => elevation; set => elevation = value; }
        public string DefaultDrawingName { get => defaultDrawingName; set => defaultDrawingName = value; }
        public string DefaultDrawingExternalID { get => defaultDrawingExternalId; set => defaultDrawingExternalId = value; }
        public LevelUserTypeEnum UserType { get => userType; set => userType = value; }
    }
}
