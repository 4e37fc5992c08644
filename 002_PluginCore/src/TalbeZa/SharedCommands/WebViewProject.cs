/*
 * Data holder for one project entry: name, ID, photo URL and two flags, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewProject
    {
        public string Name;
        public bool HasFreeBIM;
        public bool IsFavorited;
        public int ID;
        public string PhotoURL;
    }
}
