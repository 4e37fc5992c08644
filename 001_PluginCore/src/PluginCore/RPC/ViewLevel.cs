/*
 * Describes one level by name and external ID, with an elevation, the default drawing's name and
 * external ID, and a LevelUserTypeEnum user type.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewLevel
    {
        public string Name
        {
            get;
            set;
        }

        public string ExternalID
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable so that an absent elevation stays distinct from an elevation of 0.0.
        /// </summary>
        public double? Elevation
        {
            get;
            set;
        }

        public string DefaultDrawingName
        {
            get;
            set;
        }

        public string DefaultDrawingExternalID
        {
            get;
            set;
        }

        public LevelUserTypeEnum UserType
        {
            get;
            set;
        }
    }
}
