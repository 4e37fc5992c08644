namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// PririLor comment location model component.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelComponent
    {
        /// <summary>
        /// Carries three independent identifiers for one element; any of them may be null and no
        /// consistency between them is enforced.
        /// </summary>
        private string authoringToolID;
        private string ifcGuid;
        private string uniqueId;

        /// <summary>
        /// Gets or sets the authoring tool identifier.
        /// </summary>
        /// <value>
        /// The authoring tool identifier.
        /// </value>
        [DataMember(IsRequired = false)]
        public string AuthoringToolID
        {
            // Optional in data-contract deserialization; stays null when the sender omits it.
            get => this.authoringToolID;
            set => this.authoringToolID = value;
        }

        /// <summary>
        /// Gets or sets the ifc unique identifier.
        /// </summary>
        /// <value>
        /// The ifc unique identifier.
        /// </value>
        public string IfcGuid
        {
            get => this.ifcGuid;
            set => this.ifcGuid = value;
        }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public string UniqueID
        {
            // Separate from IfcGuid; the two are stored and returned independently.
            get => this.uniqueId;
            set => this.uniqueId = value;
        }
    }
}
