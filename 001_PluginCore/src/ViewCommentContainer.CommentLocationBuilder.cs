/*
 * Gathers a comment location's camera, snapshot, clipping, selection, coloring and building data,
 * then turns it into an RPC BoxCommentLocationModel in one call. The Guid is fixed at
 * construction, so every model built from one instance shares it. The lists are handed over by
 * reference, so later changes to them show up in models that were already built.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ViewCommentContainer
{
    public sealed class CommentLocationBuilder
    {
        public readonly Guid InstanceId;

        public PluginCore.RPC.PostLocationImage Snapshot;

        public string SnapshotCachePath;

        public LocatedItem View;

        public bool ElementsHiddenByDefault;

        public List<PluginCore.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes = new List<PluginCore.RPC.BoxCommentLocationModelClippingPlane>();

        public List<PluginCore.RPC.BoxCommentLocationModelComponent> SelectedElements = new List<PluginCore.RPC.BoxCommentLocationModelComponent>();

        public List<PluginCore.RPC.BoxCommentLocationModelComponent> PeelingElements = new List<PluginCore.RPC.BoxCommentLocationModelComponent>();

        public List<PluginCore.RPC.BoxCommentLocationModelColoring> ColorMappings = new List<PluginCore.RPC.BoxCommentLocationModelColoring>();

        /// <summary>
        /// Both ids start at 0 rather than null, so a model carries 0 unless they are set or
        /// cleared.
        /// </summary>
        public int? BuildingBaseId = 0;

        public int? BuildingId = 0;

        public CommentLocationBuilder()
        {
            InstanceId = Guid.NewGuid();
        }

        public PluginCore.RPC.BoxCommentLocationModel BuildLocationModel()
        {
            // The projection type follows View's runtime type. Orthographic also fills
            // ViewToWorldScale, perspective fills FieldOfView, and both fill AspectRatio from
            // View.Height; any other View gives None. A null View yields zero vectors for
            // ViewPoint, Direction and UpVector, and Index is always null.
            return new PluginCore.RPC.BoxCommentLocationModel
            {
                Guid = InstanceId.ToString(),
                Snapshot = Snapshot,
                SnapshotCachePath = SnapshotCachePath,
                Index = default(int?),
                ViewToWorldScale = ((View is OrthographicCamera orthographicCamera) ? new double?(orthographicCamera.lmz) : default(double?)),
                CameraProjectionType = ((View is OrthographicCamera) ? PluginCore.RPC.CameraProjectionTypeEnum.Orthographic : ((View is PerspectiveCamera) ? PluginCore.RPC.CameraProjectionTypeEnum.Perspective : PluginCore.RPC.CameraProjectionTypeEnum.None)),
                AspectRatio = ((View is OrthographicCamera || View is PerspectiveCamera) ? View.Height : default(double?)),
                FieldOfView = (View as PerspectiveCamera)?.dnz,
                ViewPoint = View?.GetMinimum() ?? new Vector3(0.0, 0.0, 0.0),
                Direction = View?.GetMaximum() ?? new Vector3(0.0, 0.0, 0.0),
                UpVector = View?.GetCenter() ?? new Vector3(0.0, 0.0, 0.0),
                ClippingPlanes = ClippingPlanes,
                SelectedElements = SelectedElements,
                ColorMappings = ColorMappings,
                PeelingElements = PeelingElements,
                ElementsDefaultHidden = ElementsHiddenByDefault,
                BuildingID = BuildingId,
                BuildingBaseID = BuildingBaseId
            };
        }
    }
}
