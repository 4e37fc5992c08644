#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Shared.Models;
using PluginCore.RPC;

#endregion

/// <summary>
/// Holds the external-event handler base and the builder for comment viewpoint models.
/// </summary>
internal sealed class ExternalEventHosts {

	/// <summary>
	/// Generic Revit ExternalEvent request handler class with methods to execute "main thread" work within the context of the Revit API
	/// </summary>
	/// <typeparam name="T0">Type of parameter to Handle method</typeparam>
	public abstract class RequestHandler<T0> : IExternalEventHandler {

		/// <summary>
		/// This is the single pending argument. A second RaiseRequest before Execute overwrites the
		/// first, so only the latest arguments are handled.
		/// </summary>
		private T0 _args;
		private object _locker;
		private ExternalEvent _revitEvent; // Revit task / command event
		/// <summary>
		/// Default constructor only instantiates the external event and locking object
		/// </summary>
		public RequestHandler() {
			// The event is created in the constructor. Each handler instance owns its own
			// ExternalEvent.
			this._revitEvent = ExternalEvent.Create(this);
			this._locker = new object();
		}

		/// <summary>
		/// This executes the work in the context of Revit API.
		/// note that GetName() method is defined here since it's value automatically matches the class name
		/// </summary>
		/// <param name="app">UIApplication object passed by Revit</param>
		public void Execute(UIApplication app) {

			// capture request
			// prevent hanging onto arguments
			// and used Monitor to block internal member variable inside event handler
			T0 args = default(T0);
			object locker = this._locker;
			// Arguments are swapped out under the lock, and the field is reset to default so the
			// handler does not keep them alive. If there was no raise since the last run, Handle
			// gets default(T0).
			lock (locker) {
				args = this._args;
				this._args = default(T0);
			}

			// Handle runs outside the lock, so RaiseRequest is never blocked while Revit work
			// runs.
			this.Handle(app, args);
		}

		/// <summary>
		/// This method is the main execution method to be implemented and called from within the Revit API context
		/// </summary>
		/// <param name="uiApp">UIApplication object to use when executing work</param>
		/// <param name="param">T0 parameter object, an option to pass parameters to Handle method</param>
		public abstract void Handle(UIApplication uiApp, T0 param);

		/// <summary>
		/// Returns the fixed name (which is the same as the class name)
		/// </summary>
		public string GetName() {
			return this.GetType().Name;
		}


		/// <summary>
		/// This method triggers an ExternalEvent Revit API request to safely execute API methods in the Revit API context
		/// </summary>
		/// <param name="args">The type of arguments object can be anything you want including a combination of types passed to Handle</param>
		public ExternalEventRequest RaiseRequest(T0 args) {
			// hand over parameters
			object locker = this._locker;
			lock (locker) {
				this._args = args;
			}
			// Raise only queues the request. Handle runs later on Revit's thread, and the returned
			// value tells whether queuing was accepted.
			return this._revitEvent.Raise();
		}
	}

	/// <summary>
	/// Collects the viewpoint state for a comment and turns it into a BoxCommentLocationModel in
	/// ToModel.
	/// </summary>
	public sealed class BoxCommentLocationBuilder {

		public readonly Guid requestId;
		public PostLocationImage snapshot;
		public string snapshotCachePath;
		public LocationBase view;
		public List<BoxCommentLocationModelClippingPlane> clippingPlanes = new List<BoxCommentLocationModelClippingPlane>();
		public List<BoxCommentLocationModelComponent> selectedElements = new List<BoxCommentLocationModelComponent>();
		public List<BoxCommentLocationModelColoring> colorMappings = new List<BoxCommentLocationModelColoring>();
		public List<BoxCommentLocationModelComponent> peelingElements = new List<BoxCommentLocationModelComponent>();
		/// <summary>
		/// Both IDs start at 0, not null, so they reach the model as 0 unless they are set.
		/// </summary>
		public int? buildingId = 0;
		public int? buildingBaseId = 0;
		public bool elementsDefaultHidden;

		public BoxCommentLocationBuilder() {
			// The Guid is fixed per builder, so repeated ToModel calls give the same model Guid.
			requestId = Guid.NewGuid();
		}

		public BoxCommentLocationModel ToModel() {

			BoxCommentLocationModel model = new BoxCommentLocationModel();
			model.Guid = requestId.ToString();
			model.Snapshot = snapshot;
			model.SnapshotCachePath = snapshotCachePath;
			model.Index = null;

			// Only orthographic and perspective views set projection details. Any other view,
			// including null, gives None.
			switch (view) {
				case OrthographicCamera t:
					model.ViewToWorldScale = t.Distance;
					model.CameraProjectionType = CameraProjectionTypeEnum.Orthographic;
					model.AspectRatio = t.Tolerance;
					break;
				case NumericPropertyDefinition t:
					model.FieldOfView = t.Length;
					model.CameraProjectionType = CameraProjectionTypeEnum.Perspective;
					model.AspectRatio = t.Tolerance;
					break;
				default:
					model.CameraProjectionType = CameraProjectionTypeEnum.None;
					break;
			}

			// With no view, the position, direction and up vector fall back to zero vectors.
			model.ViewPoint = view?.GetPrimaryValue() ?? new Vector3D(0, 0, 0);
			model.Direction = view?.GetSecondaryValue() ?? new Vector3D(0, 0, 0);
			model.UpVector = view?.GetTertiaryValue() ?? new Vector3D(0, 0, 0);
			// The model gets the builder's own lists, not copies, so later changes to the builder
			// show in the model.
			model.ClippingPlanes = clippingPlanes;
			model.SelectedElements = selectedElements;
			model.ColorMappings = colorMappings;
			model.PeelingElements = peelingElements;
			model.ElementsDefaultHidden = elementsDefaultHidden;
			
			model.BuildingID = buildingId;
			model.BuildingBaseID = buildingBaseId;
		
			return model;
		}
	}
}
