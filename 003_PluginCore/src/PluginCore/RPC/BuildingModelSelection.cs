/*
 * Carries a building model's external ID together with a message box request: the ShowMsgBox flag,
 * the DisplayMessage text and a Title. The class only stores these values, and showing any message
 * is left to whoever reads them.
 */
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BuildingModelSelection
	{
		string _buildingModelExternalId;
		public string BuildingModelExternalId
		{
			get { return _buildingModelExternalId; }
			set
			{
				_buildingModelExternalId = value;
			}
		}

		bool _showMsgBox;
		public bool ShowMsgBox
		{
			get { return _showMsgBox; }
			set
			{
				_showMsgBox = value;
			}
		}

		string _displayMessage;
		public string DisplayMessage
		{
			get { return _displayMessage; }
			set
			{
				_displayMessage = value;
			}
		}

		string _Title;
		public string Title
		{
			get { return _Title; }
			set
			{
				_Title = value;
			}
		}
	}
}
