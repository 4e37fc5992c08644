/*
 * Builds display strings in three ways: it picks or joins two texts by a numeric mode, appends a
 * regex-cleaned subject or a fixed ending, and takes a path's file name without its extension.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;

internal sealed class TextHelper
{
    public static string SelectText(string primary, string secondary, int mode)
    {
        if (secondary is null)
            return primary;

        // Modes 2 and 3 join the two texts with the same separator, in opposite orders. Any other
        // mode returns primary, just as a null secondary does.
        switch (mode)
        {
            case 0:
                return (primary);

            case 1:
                return (secondary);

            case 2:
                return (secondary + StringTable.cxg(-417504238) + primary);

            case 3:
                return (primary + StringTable.cxg(-417504238) + secondary);
        }

        return (primary);
    }

    public static string AppendSuffix(string text, string subject)
    {
        if (!string.IsNullOrWhiteSpace(subject))
        {
            // The pattern's matches are removed before trimming, so a subject made only of matched
            // text still adds the separator with nothing after it.
            string cleanedSubject = System.Text.RegularExpressions.Regex.Replace(
                subject, StringTable.cxg(-417497588), string.Empty).Trim();
            return text + StringTable.cxg(-417498318) + cleanedSubject;
        }

        return (text = text + StringTable.cxg(-417497597));
    }

    public static string GetFileStem(string channel)
    {
        return System.IO.Path.GetFileNameWithoutExtension(channel);
    }
}
