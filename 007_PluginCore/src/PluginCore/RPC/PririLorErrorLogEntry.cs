/*
 * Carries one error report as settable properties: a tracking identifier, optional project and
 * site-rights IDs, the exception message, type and stack trace, custom and user messages, the
 * plugin name and version, and a criticality flag. Each property reads and writes its own backing
 * field with no validation or conversion.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PririLorErrorLogEntry
	{
		private string _errorTrackingID;

		/// <summary>
		/// Nullable, so an entry can leave the project unset instead of using zero.
		/// </summary>
		private int? _ProjectID;

		private int? _SiteRightsID;

		private string _ExceptionMessage;

		private string _ExceptionType;

		private string _StackTrace;

		private string _CustomMessage;

		private string _UserMessage;

		private string _Plugin;

		private string _PluginVersion;

		/// <summary>
		/// Defaults to false, so an entry counts as non-critical unless it is set.
		/// </summary>
		private bool _IsCritical;

		/// <summary>
		/// Unlike the other properties, this name starts in lower case, and any name-based mapping
		/// sees it that way.
		/// </summary>
		public string errorTrackingID
		{
			get
			{
				return _errorTrackingID;
			}
			set
			{
				_errorTrackingID = value;
			}
		}

		public int? ProjectID
		{
			get
			{
				return _ProjectID;
			}
			set
			{
				_ProjectID = value;
			}
		}

		public int? SiteRightsID
		{
			get
			{
				return _SiteRightsID;
			}
			set
			{
				_SiteRightsID = value;
			}
		}

		public string ExceptionMessage
		{
			get
			{
				return _ExceptionMessage;
			}
			set
			{
				_ExceptionMessage = value;
			}
		}

		public string ExceptionType
		{
			get
			{
				return _ExceptionType;
			}
			set
			{
				_ExceptionType = value;
			}
		}

		public string StackTrace
		{
			get
			{
				return _StackTrace;
			}
			set
			{
				_StackTrace = value;
			}
		}

		public string CustomMessage
		{
			get
			{
				return _CustomMessage;
			}
			set
			{
				_CustomMessage = value;
			}
		}

		public string UserMessage
		{
			get
			{
				return _UserMessage;
			}
			set
			{
				_UserMessage = value;
			}
		}

		public string Plugin
		{
			get
			{
				return _Plugin;
			}
			set
			{
				_Plugin = value;
			}
		}

		public string PluginVersion
		{
			get
			{
				return _PluginVersion;
			}
			set
			{
				_PluginVersion = value;
			}
		}

		public bool IsCritical
		{
			get
			{
				return _IsCritical;
			}
			set
			{
				_IsCritical = value;
			}
		}
	}
}
