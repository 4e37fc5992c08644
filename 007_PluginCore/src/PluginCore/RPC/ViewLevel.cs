/*
 * Describes one level: a name, an external ID, an optional elevation, the name and external ID of
 * its default drawing, and a user type from LevelUserTypeEnum. Each property only reads or writes
 * its own private field.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewLevel
    {
        private string _name; 
        private string _externalId; 
        /// <summary>
        /// Nullable, so a level with no known elevation holds null instead of 0, which would read
        /// as a real height.
        /// </summary>
        private System.Nullable<double> _elevation; 
        private string _defaultDrawingName;
        private string _defaultDrawingExternalId; 
        /// <summary>
        /// Holds the enum's zero value until set.
        /// </summary>
        private LevelUserTypeEnum _userType;

        /// <summary>
        /// Programmatic definition of level
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ExternalID
        {
            get { return _externalId; }
            set { _externalId = value; }
        }
               
        public Nullable<double> Elevation
        {
            get { return _elevation; }
            set { _elevation = value; }
        }
       
        public string DefaultDrawingName
        {
            get { return _defaultDrawingName; }
            set { _defaultDrawingName = value; }
        }
        
        public string DefaultDrawingExternalID
        {
            get { return _defaultDrawingExternalId; }
            set { _defaultDrawingExternalId = value; }
        }

        public LevelUserTypeEnum UserType
        {
            get { return _userType; }
            set { _userType = value; }
            
        }
    }
}
