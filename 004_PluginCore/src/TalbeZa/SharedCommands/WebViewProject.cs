/*
 * Holds one project's name, ID, photo URL, and favourite and FreeBIM flags, hidden from COM.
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
