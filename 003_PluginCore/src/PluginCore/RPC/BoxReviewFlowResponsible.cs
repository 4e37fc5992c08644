/*
 * Describes one person or group entry that can be made responsible in a review flow, with display
 * texts, contact fields and flags. It is stored in BoxCommentResponsibleGroup.Responsibles and as
 * BoxViewComment.SelectedResponsible, and the class only stores these values without checking any
 * of them.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BoxReviewFlowResponsible
	{
		bool _isSpecificPersonInGroup;
		public bool IsSpecificPersonInGroup
		{
			get { return _isSpecificPersonInGroup; }
			set
			{
				_isSpecificPersonInGroup = value;
			}
		}

		string _primaryText;
		public string PrimaryText
		{
			get { return _primaryText; }
			set
			{
				_primaryText = value;
			}
		}

		string _secondaryText;
		public string SecondaryText
		{
			get { return _secondaryText; }
			set
			{
				_secondaryText = value;
			}
		}

		/// <summary>
		/// Nullable, so an entry without a site user keeps null rather than 0.
		/// </summary>
		int? _siteUserID;
		public int? SiteUserID
		{
			get { return _siteUserID; }
			set
			{
				_siteUserID = value;
			}
		}

		int _groupID;
		public int GroupID
		{
			get { return _groupID; }
			set
			{
				_groupID = value;
			}
		}


		string _company;
		public string Company
		{
			get { return _company; }
			set
			{
				_company = value;
			}
		}

		string _email;
		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
			}
		}

		bool _isProjectPlanningManager;
		public bool IsProjectPlanningManager
		{
			get { return _isProjectPlanningManager; }
			set
			{
				_isProjectPlanningManager = value;
			}
		}
	}
}
