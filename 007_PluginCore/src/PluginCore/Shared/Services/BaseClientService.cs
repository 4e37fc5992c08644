/*
 * Client-side RPC service that sends notifications under the ClientService namespace; each method
 * hands Notify its own reflection info and an argument array.
 */
namespace PluginCore.Shared.Services
{
	using System.Reflection;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class BaseClientService : RpcClientBase
	{
		public override string ClientServiceNamespace
		{
			get
			{
				// Subclasses override this name, as UploadClientService does.
				string str = "ClientService";
				return str;
			}
		}

		public BaseClientService()
		{
		}

		public void ReloadPage()
		{
			// Methods without parameters pass an empty array.
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);
		}

		public void LockPage()
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);
		}

		public void UnlockPage()
		{
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[0]);
		}

		public void SendMessage(string translatedMessage, Configuration2.ConfigSection notificationType, int timeout)
		{
			// Arguments go into the array in parameter order: message, notification type, timeout.
			this.Notify(System.Reflection.MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
		}
	}
}
