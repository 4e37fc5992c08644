/*
 * Carries the reply to a version check: whether the version is valid, whether a newer one exists,
 * and free text. The two flags are independent bools, so any combination of true and false can be
 * stored.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ResponseVersionInfo
	{
		private bool versionValid;

		private bool newVersionAvailable;

		private string extraInformation;

		public bool VersionValid
		{
			get
			{
				return versionValid;
			}
			set
			{
				versionValid = value;
			}
		}

		public bool NewVersionAvailable
		{
			get
			{
				return newVersionAvailable;
			}
			set
			{
				newVersionAvailable = value;
			}
		}

		public string ExtraInformation
		{
			get
			{
				return extraInformation;
			}
			set
			{
				extraInformation = value;
			}
		}
	}
}
