namespace PluginCore.RPC
{
    /// <summary>
    /// Information about a user that has been notified of a comment
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        /// <summary>
        /// The SiteUserProfile.SiteUserID of the user that was notified of the comment
        /// </summary>
        private int siteUserID;
        /// <summary>
        /// Gets or sets either The SiteUserProfile.SiteUserID of the user that was notified of the comment
        /// </summary>
        public int SiteUserID { get { return siteUserID; } set { siteUserID = value; } }

        /// <summary>
        /// The first and last name of the user that was notified of the comment
        /// </summary>
        private string name;
        /// <summary>
        /// Gets or sets either The first and last name of the user that was notified of the comment
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The company the user that was notified of the comment works for
        /// </summary>
        private string company;
        /// <summary>
        /// Gets or sets either The company the user that was notified of the comment works for
        /// </summary>
        public string Company { get { return company; } set { company = value; } }

        /// <summary>
        /// The email address of the user that was notified of the comment
        /// </summary>
        private string email;
        /// <summary>
        /// Gets or sets either The email address of the user that was notified of the comment
        /// </summary>
        public string Email { get { return email; } set { email = value; } }
    }
}
