/*
 * Mutable state for one scan: an IdRegistry, two string dictionaries, a dirty flag, export
 * packages and a status text; Reset restores the constructed state.
 */
using PluginCore.Shared.Models;
using System.Collections.Generic;

internal sealed class ScanSession
	{
		public IdRegistry state = new IdRegistry();

		public Dictionary<string, string> Values = new Dictionary<string, string>();

		public Dictionary<string, string> Metadata = new Dictionary<string, string>();

		public bool IsDirty;

		public List<ExportPackage> Items = new List<ExportPackage>();

		public string Status = string.Empty;

		public ScanSession()
		{
		}

		public void Reset()
		{
			state = new IdRegistry();
			Values = new Dictionary<string, string>();
			Metadata = new Dictionary<string, string>();
			IsDirty = false;
			Status = string.Empty;
			// Each package is disposed before the list is cleared, so its resources are released
			// before the references go.
			foreach (ExportPackage item in Items)
			{
				item.Dispose();
			}
			Items.Clear();
		}
	}
