using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// A color mapping applied to a component.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentLocationModelColoring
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
        /// The color which should be applied on the component
        /// </summary>
        private string color;
        /// <summary>
        /// Gets or sets either The color which should be applied on the component
        /// </summary>
        public string Color { get { return color; } set { color = value; } }
    }
}
