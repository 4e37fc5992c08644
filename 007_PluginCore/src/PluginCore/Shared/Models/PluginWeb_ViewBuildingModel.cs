/*
 * Wraps an RPC view building model for the web layer, keeping the original object in Model and
 * copying its name, surroundings flag and main upload file name into flat members. The static From
 * method fills all of them at once.
 */
namespace PluginCore.Shared.Models
{
	using System.Runtime.InteropServices;
	using PluginCore.Shared;
	using PluginCore.Shared.Models;
	using RPC = PluginCore.RPC;

	[ComVisible(false)]
	public class PluginWeb_ViewBuildingModel
	{
		public RPC.ViewBuildingModel Model;

		private string _fileName;

		public bool Surroundings;

		private string _modelName;

		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				this._fileName = value;
			}
		}

		public string ModelName
		{
			get
			{
				return this._modelName;
			}
			set
			{
				this._modelName = value;
			}
		}

		/// <summary>
		/// Expects a non-null model; the wrapper keeps that same instance, so later changes to it
		/// show through Model but not through the copied values.
		/// </summary>
		public static PluginWeb_ViewBuildingModel From(RPC.ViewBuildingModel model)
		{
			PluginWeb_ViewBuildingModel pluginWEBViewBuildingModel = new PluginWeb_ViewBuildingModel()
			{
				Model = model
			};
			// A model without a MainUpload gets an empty file name rather than null.
			pluginWEBViewBuildingModel.FileName = (model.MainUpload != null ? model.MainUpload.FileName : string.Empty);
			pluginWEBViewBuildingModel.ModelName = model.Name;
			pluginWEBViewBuildingModel.Surroundings = model.Surroundings;
			return pluginWEBViewBuildingModel;
		}
	}
}
