/*
 * Holds one package upload entry, made of an optional package ID, a name and a description, each a
 * plain settable property. A null PackageID keeps an unset ID distinct from zero.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PririLorPackageUploadItem
	{
		private int? _PackageID;

		private string _PackageName;

		private string _Description;
		public int? PackageID
		{
			get
			{
				return this._PackageID;
			}

			set
			{
				this._PackageID = value;
			}
		}

		public string PackageName
		{
			get
			{
				return this._PackageName;
			}

			set
			{
				this._PackageName = value;
			}
		}

		public string Description
		{
			get
			{
				return this._Description;
			}

			set
			{
				this._Description = value;
			}
		}
	}

}
