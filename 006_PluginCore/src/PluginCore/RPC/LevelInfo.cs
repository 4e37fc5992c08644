/*
 * Describes one building level for RPC exchange: an identifier, name, elevation and 3D flag, plus
 * an optional default drawing identifier and a user type.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class LevelInfo
    {
        private string externalID;
        private string name;
        private double elevation;
        private bool has3D;

        public string ExternalID { get => externalID; set => externalID = value; }
        public string Name { get => name; set => name = value; }
        public double Elevation { get => elevation; set => elevation = value; }
        public bool Has3D { get => has3D; set => has3D = value; }

        /// <summary>
        /// Marked as not required; it stays null if it is never set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID { get => defaultDrawingExternalID; set => defaultDrawingExternalID = value; }
        
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        public LevelUserTypeEnum UserType { get => userType; set => userType = value; }
        
        /// <summary>
        /// These backing fields come after their properties; declaration order has no effect on
        /// behaviour.
        /// </summary>
        private string defaultDrawingExternalID;
        private LevelUserTypeEnum userType;
    }
}
