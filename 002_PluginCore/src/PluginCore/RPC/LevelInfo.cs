/*
 * Describes one level by external identifier, name, elevation and a 3D flag, plus two members
 * marked optional for data-contract serialization. Every property stores and returns its field
 * unchanged.
 */
using System.Runtime.Serialization;
 

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LevelInfo
    {
        private string _externalID;
        private string _name;
        private double _elevation;
        private bool _has3d;
        private string _defaultDrawingExternalID;
        private LevelUserTypeEnum _userType;

        public string ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double Elevation
        {
            get 
            { 
                return _elevation; 
            }
            set { _elevation = value; }
        }

        public bool Has3D
        {
            get { return _has3d; }
            set { _has3d = value; }
        }



        /// <summary>
        /// IsRequired = false lets data lacking this member still be read; the identifier then
        /// stays null, and UserType below stays at its enum's zero value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID
        {
            get { return _defaultDrawingExternalID; }
            set { _defaultDrawingExternalID = value; }
        }

        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType
        {
            get { return _userType; }
            set { _userType = value; }
        }

    }
}
