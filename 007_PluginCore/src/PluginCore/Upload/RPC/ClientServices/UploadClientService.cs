/*
 * Upload-specific client service that sends notifications under the UploadClientService namespace,
 * overriding the base name while keeping the inherited reload, lock, unlock and message calls.
 * Each method forwards its own reflection info and its arguments, in parameter order, to Notify.
 */
namespace PluginCore.Upload.RPC.ClientServices
{
	using PluginCore.Shared.Services;
	using PluginCore.Upload.Internal.RPC;
	using PluginCore.Upload.RPC.Models;
	using System.Collections.Generic;
	using System.Reflection;

	internal class UploadClientService : BaseClientService
	{
		public override string ClientServiceNamespace
		{
			get
			{
				string str = "UploadClientService";
				return str;
			}
		}

		public UploadClientService()
		{
		}

		public void ExportProcessingInfoUI(PluginWeb_ExportResult exportResult)
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { exportResult });
		}

		/// <summary>
		/// Takes no arguments; like BlockUploadCancellation it sends an empty array, so only the
		/// method identity tells them apart.
		/// </summary>
		public void SetCancelInProgress()
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);
		}

		public void BlockUploadCancellation()
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);
		}

		/// <summary>
		/// The whole list goes in as one array element, not spread into separate arguments.
		/// </summary>
		public void UpdateAngularWebFiles(List<PluginWeb_File> updatedFiles)
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { updatedFiles });
		}

		public void UpdateModelFileWithMsg(PluginWeb_File fileToUpdate, string msg)
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { fileToUpdate, msg });
		}

		/// <summary>
		/// Column ID then visibility flag, boxed into the array in that order.
		/// </summary>
		public void UpdateColumnVisibility(int columnId, bool newVisibility)
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { columnId, newVisibility });
		}
	}
}
