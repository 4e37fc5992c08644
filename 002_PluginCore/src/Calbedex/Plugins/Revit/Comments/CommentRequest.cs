using System;
using System.Collections.Generic;

/// <summary>
/// What RevitCommentsCommands hands to ViewHandler through its external event: the view or sheet
/// to show, the camera, the elements to hide and to select, and the section box planes.
/// </summary>
internal sealed class CommentRequest<T> : EventArgs
{
	/// <summary>The sheet's UniqueId, or a name for a 3D viewpoint.</summary>
	public string ViewUid;

	/// <summary>The camera; null when only a sheet is opened.</summary>
	public LocationBase View;

	public List<T> IfcGuidsToHide;

	public List<T> IfcGuids;

	public List<PluginCore.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes;
}
