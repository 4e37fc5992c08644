/*
 * Gathers validation output: error and warning message lists, an overall error string, and
 * per-file error and warning entries typed as KeyValueStringString lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationResult
    {
        public List<string> errors
        {
            get;
            set;
        }

        public List<string> warnings
        {
            get;
            set;
        }


        /// <summary>
        /// The last three members are marked not required for data-contract serialization; every
        /// list property here starts null until it is assigned.
        /// </summary>
        [DataMember(IsRequired=false)]
        public string overAllError
        {
            get;
            set;
        }

        [DataMember(IsRequired=false)]
        public List<KeyValueStringString> fileGUIDToError
        {
            get;
            set;
        }

        [DataMember(IsRequired=false)]
        public List<KeyValueStringString> fileGUIDToWarnings
        {
            get;
            set;
        }
    }
}
