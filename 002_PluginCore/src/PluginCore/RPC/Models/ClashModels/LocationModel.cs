/*
 * Holds a clash viewpoint record: position, direction and up vectors with a field of view, plus
 * clipping planes, selected, coloured and peeled components, model identifiers and a snapshot.
 * LocationType tells how the view values are to be read.
 */
using System;
using System.Collections.Generic;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LocationModel
	{
		public String Guid;

		public LocationImage Snapshot;

		public Vector3D ViewPoint;

		public Vector3D Direction;

		public Vector3D UpVector;

		public double FieldOfView;

		public List<BoxCommentLocationModelClippingPlane> ClippingPlanes;

		public List<BoxCommentLocationModelComponent> SelectedElements;

		public List<BoxCommentLocationModelColoring> ColorMappings;

		public List<BoxCommentLocationModelComponent> PeelingElements;

		public List<string> ModelGuids;
		
		public BCF_LocationType LocationType;

		public bool ElementsDefaultHidden;
	}
}
