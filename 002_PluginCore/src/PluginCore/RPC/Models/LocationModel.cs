/*
 * Defines the data for a saved view location: clipping planes as a point plus a direction, colours
 * assigned by IFC GUID, and component references. LocationModel bundles these with a snapshot and
 * a camera projection. ViewComment wraps a location with a title, description, BCF identifiers,
 * photos and a location name.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC.Models.ClashModels;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.RPC.Models
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ClippingPlane
	{
		public Vector3D Location;

		public Vector3D Direction;
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class Coloring
	{
		public string IfcGuid;

		public string Color;
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class Component
	{
		/// <summary>
		/// Max 22 characters
		/// </summary>
		public string IfcGuid;

		public string UniqueID;
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	public class LocationModel
	{
		public String Guid;

		public LocationImage Snapshot;

		public List<ClippingPlane> ClippingPlanes;

		public List<Component> SelectedElements;

		public List<Coloring> ColorMappings;

		public List<Component> PeelingElements;

        public bool ElementsDefaultHidden;

		/// <summary>
		/// Unlike the clash LocationModel, which keeps separate vectors and a field of view, the
		/// camera here is a single projection object.
		/// </summary>
		public BaseProjection CameraProjection;
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewComment
	{
        public string Title;
        public string Description;
        public string BcfGuid;
        public string BCFFilename;
        public LocationModel Location;
        public List<PostTaskPhoto> Photos;
        public string LocationName;

    }
}
