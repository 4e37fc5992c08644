/*
 * Holds an upload's result: a base ID, a model ID and a list of drawing entries. The list is
 * stored by reference and stays null if never set, so readers should check it before enumerating.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class UploadResult
	{
		private int buildingModelBaseID;

		private int buildingModelID;

		private List<UploadResultDrawingInfo> drawings;

		public int BuildingModelBaseID
		{
			get
			{
				return buildingModelBaseID;
			}
			set
			{
				buildingModelBaseID = value;
			}
		}

		public int BuildingModelID
		{
			get
			{
				return buildingModelID;
			}
			set
			{
				buildingModelID = value;
			}
		}

		public List<UploadResultDrawingInfo> Drawings
		{
			get
			{
				return drawings;
			}
			set
			{
				drawings = value;
			}
		}
	}
}
