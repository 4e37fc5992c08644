/*
 * Holds a validation outcome as flat lists of error and warning messages, one overall error
 * string, and per-file errors and warnings stored as lists of string pairs rather than
 * dictionaries.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationResult
    {
        public  List<string>  errors { get; set; }
        public  List<string>  warnings { get; set; }

        /// <summary>
        /// Only the three members from here down carry DataMember with IsRequired set to false; the
        /// two lists above have no such marking.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public string overAllError { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }

    }
}
