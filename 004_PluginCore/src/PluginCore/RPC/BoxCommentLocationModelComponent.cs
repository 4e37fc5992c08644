using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// A component containing only AuthoringToolId and the IfcGuid to reference it to a Revit or IFC object, respectively
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        /// <summary>
        /// The component AuthoringToolId: This TRYPICALLY is the ElementID unless it's an IFC object, for example
        /// </summary>
        private string authoringToolID;
        /// <summary>
        /// Gets or sets either The component AuthoringToolId: This TRYPICALLY is the ElementID unless it's an IFC object, for example
        /// </summary>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get { return authoringToolID; } set { authoringToolID = value; } }

        /// <summary>
        /// Contains the Global Unique ID of the IFC object the component represents. You will find this Id in the Identity Data panel
        /// </summary>
        private string ifcGuid;
        /// <summary>
        /// Gets or sets either Contains the Global Unique ID of the IFC object the component represents. You will find this Id in the Identity Data panel
        /// </summary>
        public string IfcGuid { get { return ifcGuid; } set { ifcGuid = value; } }

        /// <summary>
        /// A unique ID for that will match in Revit (this will contain a Table ID)
        /// </summary>
        private string uniqueID;
        /// <summary>
        /// Gets or sets either A unique ID for that will match in Revit (this will contain a Table ID)
        /// </summary>
        public string UniqueID
        {
            // Returns the stored string with no format check. It starts as null, so a component
            // may be identified only by AuthoringToolID or IfcGuid, and lookups have to cope with
            // any of the three being absent.
            get { return uniqueID; }
            // Accepts any string, including null or a duplicate of another component's value.
            // Uniqueness across the SelectedElements or PeelingElements lists is not enforced
            // here.
            set { uniqueID = value; }
        }
    }
}
