/*
 * Gathers validation outcomes as plain read/write properties: lists of error and warning messages,
 * one overall error text, and per-file error and warning entries held as KeyValueStringString
 * lists.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ValidationResult
    {
        /// <summary>
        /// No constructor sets these fields, so every list and the text stay null until assigned,
        /// and readers must check for null before enumerating.
        /// </summary>
        private List<string> errorList;
        private List<string> warningList;
        private string overallErrorText;
        private List<KeyValueStringString> fileGuidToErrorList;
        private List<KeyValueStringString> fileGuidToWarningList;

        public List<string> errors { get => errorList; set => errorList = value; }
        public List<string> warnings { get => warningList; set => warningList = value; }

        /// <summary>
        /// These three members are flagged DataMember(IsRequired = false), marking them optional,
        /// unlike the unmarked errors and warnings.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string overAllError { get => overallErrorText; set => overallErrorText = value; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get => fileGuidToErrorList; set => fileGuidToErrorList = value; }

        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get => fileGuidToWarningList; set => fileGuidToWarningList = value; }
    }
}
