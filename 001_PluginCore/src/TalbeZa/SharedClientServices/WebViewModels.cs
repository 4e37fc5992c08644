/*
 * Declares two plain records kept out of COM, in two namespaces: a language key and value pair,
 * and a project summary.
 */
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    [ComVisible(false)]
    public class Language
    {
        public string LanguageKey;
        public string LanguageValue;
    }
}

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
