/*
 * Holds snapshot-related types for a Revit plugin. BoxCommentLocationBuilder gathers a snapshot, a
 * camera and element lists, then flattens them into a location model. QueuedEventHandler passes
 * one request from any thread to Revit's external event. Raise stores the request and signals the
 * event, and Execute later takes the request on Revit's side and hands it to HandleRequest.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using PluginCore.RPC;

internal sealed class SnapshotTypes
{
    public sealed class BoxCommentLocationBuilder
    {
        /// <summary>
        /// Each builder gets a fresh Guid, which becomes the model's Guid.
        /// </summary>
        public readonly Guid Id;
        public PostLocationImage Snapshot;
        public string SnapshotCachePath;
        public LocationBase Camera;
        public bool ElementsHiddenByDefault;
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes = new List<BoxCommentLocationModelClippingPlane>();
        public List<BoxCommentLocationModelComponent> SelectedElements = new List<BoxCommentLocationModelComponent>();
        public List<BoxCommentLocationModelColoring> ColorMappings = new List<BoxCommentLocationModelColoring>();
        public List<BoxCommentLocationModelComponent> PeelingElements = new List<BoxCommentLocationModelComponent>();
        /// <summary>
        /// Both ids start at 0 rather than null.
        /// </summary>
        public int? BuildingId = 0;
        public int? BuildingBaseId = 0;

        public BoxCommentLocationBuilder()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// The four lists are assigned by reference, so the model shares them with this builder.
        /// </summary>
        public BoxCommentLocationModel ToModel()
        {
            var model = new BoxCommentLocationModel();
            model.Guid = Id.ToString();
            model.Snapshot = Snapshot;
            model.SnapshotCachePath = SnapshotCachePath;
            model.Index = null;

            // The camera type sets the projection. Orthographic is checked first, then
            // NumericPropertyDefinition as perspective, and any other camera, or none, gives None.
            var orthographic = Camera as OrthographicCamera;
            if (orthographic != null)
            {
                model.ViewToWorldScale = orthographic.Distance;
                model.CameraProjectionType = CameraProjectionTypeEnum.Orthographic;
                model.AspectRatio = orthographic.Tolerance;
            }
            else
            {
                var perspective = Camera as NumericPropertyDefinition;
                if (perspective != null)
                {
                    model.FieldOfView = perspective.Length;
                    model.CameraProjectionType = CameraProjectionTypeEnum.Perspective;
                    model.AspectRatio = perspective.Tolerance;
                }
                else
                {
                    model.CameraProjectionType = CameraProjectionTypeEnum.None;
                }
            }

            // With no camera, all three vectors are zero.
            model.ViewPoint = Camera?.GetPrimaryValue() ?? new Vector3D(0d, 0d, 0d);
            model.Direction = Camera?.GetSecondaryValue() ?? new Vector3D(0d, 0d, 0d);
            model.UpVector = Camera?.GetTertiaryValue() ?? new Vector3D(0d, 0d, 0d);
            model.ClippingPlanes = ClippingPlanes;
            model.SelectedElements = SelectedElements;
            model.ColorMappings = ColorMappings;
            model.PeelingElements = PeelingElements;
            model.ElementsDefaultHidden = ElementsHiddenByDefault;
            model.BuildingID = BuildingId;
            model.BuildingBaseID = BuildingBaseId;
            return model;
        }
    }

    public abstract class QueuedEventHandler<T> : IExternalEventHandler
    {
        private object syncRoot;
        /// <summary>
        /// Only one request is held. A second Raise before Execute replaces the first.
        /// </summary>
        private T pendingRequest;
        private ExternalEvent externalEvent;

        public abstract void HandleRequest(UIApplication application, T request);

        public QueuedEventHandler()
        {
            externalEvent = ExternalEvent.Create(this);
            syncRoot = new object();
        }

        public void Execute(UIApplication application)
        {
            T request;
            lock (syncRoot)
            {
                request = pendingRequest;
                // Clearing the slot means a later Execute with no new Raise receives default(T).
                pendingRequest = default(T);
            }
            HandleRequest(application, request);
        }

        public string GetName()
        {
            return GetType().Name;
        }

        public ExternalEventRequest Raise(T request)
        {
            lock (syncRoot)
            {
                pendingRequest = request;
            }
            // Signals outside the lock and returns Revit's result for the request.
            return externalEvent.Raise();
        }
    }
}
