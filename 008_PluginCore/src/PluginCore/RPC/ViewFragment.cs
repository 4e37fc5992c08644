/*
 * Describes one file fragment: file name, external ID, geometry selection and bounding volume as
 * strings, an upload date, a main-file flag, a package path, a sheet name and a drawing external
 * ID. ViewBuildingModel.MainUpload holds one of these. Each property stores and returns its value
 * with no checks.
 */
using System;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class ViewFragment
	{
		private string fileName;
		private string externalID;
		private string geometrySelection;
		private string boundingVolume;
		/// <summary>
		/// Not nullable, so a fragment whose date was never set reports DateTime.MinValue instead
		/// of null, unlike ViewBuildingModel.UploadedDate.
		/// </summary>
		private DateTime uploadedDate;
		private bool isMainFile;
		private string packagePath;
		private string sheetName;
		private string drawingExternalID;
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
		public string GeometrySelection
		{
			get
			{
				return geometrySelection;
			}
			set
			{
				geometrySelection = value;
			}
		}
		public string BoundingVolume
		{
			get
			{
				return boundingVolume;
			}
			set
			{
				boundingVolume = value;
			}
		}
		public DateTime UploadedDate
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
		public bool IsMainFile
		{
			get
			{
				return isMainFile;
			}
			set
			{
				isMainFile = value;
			}
		}
		public string PackagePath
		{
			get
			{
				return packagePath;
			}
			set
			{
				packagePath = value;
			}
		}
		public string SheetName
		{
			get
			{
				return sheetName;
			}
			set
			{
				sheetName = value;
			}
		}
		public string DrawingExternalID
		{
			get
			{
				return drawingExternalID;
			}
			set
			{
				drawingExternalID = value;
			}
		}
	}
}
