/*
 * Replaces FluentValidation's global language manager with one that returns
 * SettingsCatalog.Translate(key) while enabled and otherwise the key itself.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using FluentValidation.Resources;

[ComVisible(false)]
public sealed class ValidationLanguageManager : ILanguageManager
{
    private bool enabled;
    private CultureInfo culture;

    public static void Install()
    {
        // Enabling is a separate step after assignment; without it, enabled stays false and
        // GetString returns raw keys.
        FluentValidation.ValidatorOptions.Global.LanguageManager = new ValidationLanguageManager();
        FluentValidation.ValidatorOptions.Global.LanguageManager.Enabled = true;
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    public CultureInfo Culture
    {
        get
        {
            return culture;
        }
        set
        {
            culture = value;
        }
    }

    public string GetString(string key, CultureInfo culture = null)
    {
        if (Enabled)
        {
            return SettingsCatalog.Translate(key);
        }
        return key;
    }
}
