using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxReviewFlowResponsible
    {
        private bool _isSpecificPersonInGroup;
        private string _primaryText;
        private string _secondaryText;
        private int? _siteUserId;
        private int _groupId;
        private string _company;
        private string _email;
        private bool _isProjectPlanningManager;
        public bool IsSpecificPersonInGroup { get { return _isSpecificPersonInGroup; } set { _isSpecificPersonInGroup = value; } }

        public string PrimaryText { get { return _primaryText; } set { _primaryText = value; } }

        public string SecondaryText { get { return _secondaryText; } set { _secondaryText = value; } }

        /// <summary>
        /// Nullable, so a responsible can exist without a site user. GroupID is a plain int that
        /// reads 0 when never set.
        /// </summary>
        public int? SiteUserID { get { return _siteUserId; } set { _siteUserId = value; } }

        public int GroupID { get { return _groupId; } set { _groupId = value; } }

        public string Company { get { return _company; } set { _company = value; } }

        public string Email { get { return _email; } set { _email = value; } }

        public bool IsProjectPlanningManager { get { return _isProjectPlanningManager; } set { _isProjectPlanningManager = value; } }
    }
}
