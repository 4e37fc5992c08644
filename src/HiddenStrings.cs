// Stand-in for the project's hidden strings and resources. The first commit calls these
// string-hiding classes but ships neither them nor their tables. This file decodes nothing
// and holds no plain text: each call returns a placeholder made from its id ("s" + id), the
// same for the same id and distinct for distinct ids, usable as an XML name or a dictionary key.

internal static class HiddenStringPlaceholder
{
    internal static string For(int id) => "s" + id;
}

/// <summary>Stand-in for part 002's hidden strings.</summary>
internal static class StringResolver
{
    public static string Decode(int id) => HiddenStringPlaceholder.For(id);
}

/// <summary>Stand-in for the hidden strings of parts 001, 002 and 004.</summary>
internal static class ResourceStrings
{
    public static string GetString(int id) => HiddenStringPlaceholder.For(id);
    public static string Get(int id) => HiddenStringPlaceholder.For(id);
    public static string Decode(int id) => HiddenStringPlaceholder.For(id);
    public static string hws(int id) => HiddenStringPlaceholder.For(id);
    public static string hxd(int id) => HiddenStringPlaceholder.For(id);
}

/// <summary>Stand-in for part 005's hidden strings.</summary>
internal static class StringTable
{
    public static string cxg(int id) => HiddenStringPlaceholder.For(id);
    public static string Get(int id) => HiddenStringPlaceholder.For(id);
    public static string GetString(int id) => HiddenStringPlaceholder.For(id);
}

/// <summary>Stand-in for part 007's hidden strings.</summary>
internal static class ResourceDecoder
{
    public static string GetString(int id) => HiddenStringPlaceholder.For(id);
}

/// <summary>Stand-in for part 008's hidden strings.</summary>
internal static class Strings
{
    public static string fbt(int id) => HiddenStringPlaceholder.For(id);
    // Part 002's named resources (ValidationExtensions): the resource table is not shipped, so the
    // key itself stands for its text.
    public static string SubDecoration_ScheduleFilter_MaxCount => nameof(SubDecoration_ScheduleFilter_MaxCount);
    public static string ViewBuildingModel_No_Building_Exception => nameof(ViewBuildingModel_No_Building_Exception);
    public static string ViewBuildingModel_No_ExternalID_Exception => nameof(ViewBuildingModel_No_ExternalID_Exception);
    public static string ViewBuildingModel_No_Guid_Exception => nameof(ViewBuildingModel_No_Guid_Exception);
    public static string Validation_xml_exception => nameof(Validation_xml_exception);
    public static string Validation_generic_exception => nameof(Validation_generic_exception);
    public static string Validation_error_list => nameof(Validation_error_list);
    public static string Validation_error => nameof(Validation_error);
}

/// <summary>Part 002's named resource class read by PluginWeb_UploadLayout: the key stands for its text.</summary>
internal static class UpdateContent
{
    public static string ConfigurationDevelopmentPropertyNameCode => nameof(ConfigurationDevelopmentPropertyNameCode);
}
