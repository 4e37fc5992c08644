namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// PririLor comment notified user.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        /// <summary>
        /// Zero until assigned, so a default instance cannot be told apart from a user whose id is
        /// zero.
        /// </summary>
        private int siteUserId;
        /// <summary>
        /// The name, company and email are free text with no format check, and are null until set.
        /// </summary>
        private string name;
        private string company;
        private string email;

        /// <summary>
        /// Gets or sets the site user identifier.
        /// </summary>
        /// <value>
        /// The site user identifier.
        /// </value>
        public int SiteUserID
        {
            get => this.siteUserId;
            set => this.siteUserId = value;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        public string Company
        {
            get => this.company;
            set => this.company = value;
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email
        {
            // Returned exactly as stored, with no trimming or case normalization.
            get => this.email;
            set => this.email = value;
        }
    }
}
