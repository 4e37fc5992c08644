/*
 * Carries the outcome of a validation: lists of error and warning strings, one overall error text,
 * and per-file lists of key-value string pairs for errors and warnings. The class only stores what
 * callers assign and runs no checks of its own.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ValidationResult
	{
		/// <summary>
		/// No field here is initialized, so every list and the text start as null until a caller
		/// assigns them, and readers must test for null before iterating.
		/// </summary>
		private List<string> errorList;
		private List<string> warningList;
		private string overAllErrorText;
		private List<KeyValueStringString> fileGUIDToErrorList;
		private List<KeyValueStringString> fileGUIDToWarningsList;
		public List<string> errors
		{
			get
			{
				return errorList;
			}
			set
			{
				errorList = value;
			}
		}
		public List<string> warnings
		{
			get
			{
				return warningList;
			}
			set
			{
				warningList = value;
			}
		}
		[DataMember(IsRequired = false)]
		public string overAllError
		{
			get
			{
				return overAllErrorText;
			}
			set
			{
				overAllErrorText = value;
			}
		}
		[DataMember(IsRequired = false)]
		public List<KeyValueStringString> fileGUIDToError
		{
			get
			{
				return fileGUIDToErrorList;
			}
			set
			{
				fileGUIDToErrorList = value;
			}
		}
		[DataMember(IsRequired = false)]
		public List<KeyValueStringString> fileGUIDToWarnings
		{
			get
			{
				return fileGUIDToWarningsList;
			}
			set
			{
				fileGUIDToWarningsList = value;
			}
		}
	}
}
