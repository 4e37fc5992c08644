/*
 * Holds one language entry as a key string paired with a value string.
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
