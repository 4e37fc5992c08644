/*
 * Holds small reflection, file and text helpers. CloneFields makes a field-by-field copy,
 * GetFileSize reads a length, and two regex helpers pull out or delete the text inside the first
 * pair of parentheses.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

[ComVisible(false)]
public static class ObjectFileUtilities
{
    public static T CloneFields<T>(T original)
    {
        try
        {
            Type type = typeof(T);
            object source = original;
            // The true argument lets a non-public parameterless constructor be used.
            T clone = (T)Activator.CreateInstance(type, true);
            // The copy is shallow: reference-type fields in the clone point to the same objects as
            // the original. Private fields that T inherits are not listed here.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(clone, field.GetValue(source));
            return clone;
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(string.Format("Error In CloneOperator[{0}] {1}", original, ex.Message), ex, true, true);
            return default(T);
        }
    }

    public static long GetFileSize(string path)
    {
        try
        {
            long length = new FileInfo(path).Length;
            return length;
        }
        catch
        {
            // A missing file, a bad path or denied access all return 0, the same value as an empty
            // file.
            return 0;
        }
    }

    public static bool TryMatch(string text, ref string match)
    {
        // The pattern matches the text between the first "(" and ")" without the parentheses. The
        // captured text cannot contain "(", ")" or "^". For example, "Wall (Exterior)" yields
        // "Exterior".
        Match regexMatch = Regex.Match(text, "(?<=\\()[^\\(^\\)]*(?=\\))");
        if (regexMatch.Success)
            match = regexMatch.Value;
        return regexMatch.Success;
    }

    public static string RemoveMatch(string text, ref string match)
    {
        Match regexMatch = Regex.Match(text, "(?<=\\()[^\\(^\\)]*(?=\\))");
        if (regexMatch.Success)
        {
            match = regexMatch.Value;
            // Only the inner text is removed, so "Wall (Exterior)" becomes "Wall ()". When nothing
            // matches, match keeps its previous value.
            return text.Remove(regexMatch.Index, regexMatch.Length);
        }
        return text;
    }
}
