/*
 * Holds the outcome of a validation as plain settable members: general errors and warnings as
 * lists of text, one overall error message, and per-file errors and warnings as lists of
 * KeyValueStringString pairs. Nothing is created when an instance is built, so every list and
 * string stays null until assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ValidationResult
    { 
        private  List<string> _errors; 
        private  List<string> _warnings; 
        private string _overAllError; 
        private List<KeyValueStringString> _fileGUIDToError; 
        private List<KeyValueStringString> _fileGUIDToWarnings; 

        public List<string> errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        public List<string> warnings
        {
            get { return _warnings; }
            set { _warnings = value; }
        }
        /// <summary>
        /// Marked optional, unlike the two lists above, so this and the per-file lists may be left
        /// null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string overAllError
        {
            get { return _overAllError; }
            set { _overAllError = value; }
        }
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError
        {
            get { return _fileGUIDToError; }
            set { _fileGUIDToError = value; }
        }
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings
        {
            get { return _fileGUIDToWarnings; }
            set { _fileGUIDToWarnings = value; }
        }
    }  
}
