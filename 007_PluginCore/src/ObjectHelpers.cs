/*
 * Static helpers: a reflective field copy, a file-size lookup that falls back to 0, and two
 * routines that find the first match of one resource-held pattern and either report it or cut it
 * out.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

[ComVisible(false)]
public static class ObjectHelpers
{
    public static T CloneFields<T>(T obj)
    {
        try
        {
            Type type = typeof(T);
            // A non-public parameterless constructor is allowed; fields come from the static type
            // T and references are copied as they are, so the copy is shallow.
            T instance = (T)Activator.CreateInstance(type, true);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            for (int index = 0; index < fields.Length; ++index)
            {
                FieldInfo fieldInfo = fields[index];
                fieldInfo.SetValue((object)instance, fieldInfo.GetValue((object)obj));
            }
            return instance;
        }
        catch (Exception ex)
        {
            Logger.cgm().cgq(string.Format(ResourceDecoder.GetString(1125845790), (object)obj, (object)ex.Message), ex, true, true);
            return default(T);
        }
    }

    public static long GetFileSize(string filePath)
    {
        try
        {
            return new FileInfo(filePath).Length;
        }
        catch
        {
            // Any failure, such as a missing file, also returns 0, so 0 cannot tell an empty file
            // from an error.
            return 0;
        }
    }

    public static bool TryExtractMatch(string sp, ref string guid)
    {
        Match match = Regex.Match(sp, ResourceDecoder.GetString(1125845801));
        if (match.Success)
        {
            guid = match.Value;
            return true;
        }
        return false;
    }

    public static string RemoveMatch(string str, ref string guid)
    {
        Match match = Regex.Match(str, ResourceDecoder.GetString(1125845801));
        if (match.Success)
        {
            guid = match.Value;
            return str.Remove(match.Index, match.Length);
        }
        return str;
    }
}
