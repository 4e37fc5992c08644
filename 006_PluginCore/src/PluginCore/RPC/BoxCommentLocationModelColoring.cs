namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// PririLor comment location model coloring.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelColoring
    {
        /// <summary>
        /// Identifies a colored element by authoring-tool id and IFC GUID; either may be null,
        /// since nothing here requires one.
        /// </summary>
        private string authoringToolId;
        private string ifcGuid;
        /// <summary>
        /// The color is kept as free text; its format is not checked on assignment.
        /// </summary>
        private string color;

        /// <summary>
        /// Gets or sets the authoring tool identifier.
        /// </summary>
        /// <value>
        /// The authoring tool identifier.
        /// </value>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID
        {
            // Optional in data-contract deserialization, so an omitted value leaves this null.
            get => this.authoringToolId;
            set => this.authoringToolId = value;
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public string IfcGuid
        {
            get => this.ifcGuid;
            set => this.ifcGuid = value;
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public string Color
        {
            get => this.color;
            set => this.color = value;
        }
    }
}
