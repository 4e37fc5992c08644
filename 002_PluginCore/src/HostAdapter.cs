/*
 * Wraps an IExportSource and forwards each request to it under another name, for example GetNames
 * returns the source's warnings and GetSheets its drawings. The only logic is in TryResolve, which
 * skips the source when path is null.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class HostAdapter
	{
		private readonly IExportSource source;

		public HostAdapter(IExportSource source)
		{
			this.source = source;
		}

		public IExportSource GetHost()
		{
			return source;
		}

		public Vector3D GetSettings()
		{
			return source.GetSettings();
		}

		/// <summary>
		/// Name is used only in the logged message when path is null; otherwise both arguments pass
		/// straight to ResolvePath.
		/// </summary>
		public string TryResolve(string name, string path)
		{
			if (path != null)
			{
				return source.ResolvePath(name, path);
			}
			ErrorLogger.GetInstance().Log(StringResolver.Decode(344131628) + name + StringResolver.Decode(344131705), null, false, false);
			return null;
		}

		public List<string> GetNames()
		{
			return source.GetWarnings();
		}

		public List<PluginInfo> GetEntries()
		{
			return source.GetFamilies();
		}

		public LocationImageBundle FindItem(string key)
		{
			return source.GetLocationImageRequest(key);
		}

		public List<WebPluginData> GetSheets()
		{
			return source.GetDrawings();
		}

		public List<ReportSection> GetViews()
		{
			return source.GetViews();
		}

		public List<WebItemData> GetModels()
		{
			return source.GetModels();
		}

		public List<WebDataItem> GetCustomColumns()
		{
			return source.GetDataItems();
		}

		/// <summary>
		/// ReadXml sets both out values and they reach the caller unchanged.
		/// </summary>
		public List<XElement> GetSectionElements(out Vector3D origin, out double rotation)
		{
			return source.ReadXml(out origin, out rotation);
		}
	}
