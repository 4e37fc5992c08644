/*
 * Holds a room's name and unique identifier as a plain settable record with no link between the
 * two.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewRoom
    {
        private string _Name;
        /// <summary>
        /// Nothing here checks UniqueID for null, empty or uniqueness.
        /// </summary>
        private string _UniqueID;

        #region Properties For Viewer Web Application
        
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string UniqueID
        {
            get { return _UniqueID; }
            set { _UniqueID = value; }
        }

        #endregion Properties For Viewer Web Application
    }
}
