/*
 * Pair of strings, LanguageKey and LanguageValue, hidden from COM.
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
