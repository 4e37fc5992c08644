namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// PririLor comment location model clipping plane.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentLocationModelClippingPlane
    {
        /// <summary>
        /// The location and direction both use the pp type and are null until assigned; no
        /// normalization or validation happens on set.
        /// </summary>
        private pp location;
        private pp direction;

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public pp Location
        {
            get => this.location;
            set => this.location = value;
        }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        public pp Direction
        {
            get => this.direction;
            set => this.direction = value;
        }
    }
}
