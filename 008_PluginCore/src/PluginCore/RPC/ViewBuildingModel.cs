/*
 * Describes one building model: an ID and a building ID, a name, an external ID, a surroundings
 * flag, a file name, an optional upload date and a ViewFragment held as its main upload.
 * Properties only store and return values, so the model holds its fragment by reference, and
 * changes made through either reference are seen by both.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewBuildingModel
	{
		private int id;
		private int buildingID;
		private string name;
		private string externalID;
		private bool surroundings;
		private string fileName;
		/// <summary>
		/// Nullable, so an unset date reads as null rather than DateTime.MinValue as in
		/// ViewFragment.UploadedDate.
		/// </summary>
		private DateTime? uploadedDate;
		private ViewFragment mainUpload;
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		public int BuildingID
		{
			get
			{
				return buildingID;
			}
			set
			{
				buildingID = value;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string ExternalID
		{
			get
			{
				return externalID;
			}
			set
			{
				externalID = value;
			}
		}
		public bool Surroundings
		{
			get
			{
				return surroundings;
			}
			set
			{
				surroundings = value;
			}
		}
		[DataMember(IsRequired = false)]
		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}
		[DataMember(IsRequired = false)]
		public DateTime? UploadedDate
		{
			get
			{
				return uploadedDate;
			}
			set
			{
				uploadedDate = value;
			}
		}
		public ViewFragment MainUpload
		{
			get
			{
				return mainUpload;
			}
			set
			{
				mainUpload = value;
			}
		}
	}
}
