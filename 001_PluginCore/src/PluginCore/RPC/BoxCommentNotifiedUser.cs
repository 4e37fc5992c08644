/*
 * Holds one notified user's ID, name, company and email as plain settable properties, with no
 * validation.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentNotifiedUser
    {
        public int SiteUserID { get; set; }

        public string Name { get; set; }

        public string Company { get; set; }

        public string Email { get; set; }

    }
}
