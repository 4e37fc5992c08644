/*
 * Carries one building's descriptive fields as a plain mutable record hidden from COM. Every
 * property reads and writes its own backing field with no checks, so any value, including a null
 * string, is stored exactly as given.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FmBuildingInfo
    {
        private string _location;
        private string _estate;
        private string _name;
        private string _address;
        /// <summary>
        /// Not nullable, so an instance whose MasterId was never assigned reports 0 rather than an
        /// absent value.
        /// </summary>
        private int _masterId;
        /// <summary>
        /// Nullable, unlike _masterId: null marks that no value was supplied, which callers can
        /// tell apart from a real 0.
        /// </summary>
        private int? _bimBuildingBaseId;
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }
        public string Estate
        {
            get
            {
                return _estate;
            }
            set
            {
                _estate = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
        public int MasterId
        {
            get
            {
                return _masterId;
            }
            set
            {
                _masterId = value;
            }
        }
        public int? BimBuildingBaseId
        {
            get
            {
                return _bimBuildingBaseId;
            }
            set
            {
                _bimBuildingBaseId = value;
            }
        }
    }
}
