using System.Xml.Linq;

public partial class CadServiceClient
{
    // The service's command names, one for each of the client's calls. They are hidden strings.
    private static readonly string URI_UploadFileRequest = StringTable.Get(-417496889);
    private static readonly string URI_GetViewCaptureGroup = StringTable.Get(-417497019);
    private static readonly string URI_ReCaptureViewGroup = StringTable.Get(-417496666);
    private static readonly string URI_GetLevelNamesFromSharedCoordinateParameter = StringTable.Get(-417496699);
    private static readonly string URI_GetViewBuildingModels = StringTable.Get(-417496588);
    private static readonly string URI_GetProgressStatus = StringTable.Get(-417496785);
    private static readonly string URI_GetDrawingExportSettings = StringTable.Get(-417496777);
    private static readonly string URI_GetExportSettings = StringTable.Get(-417496734);
    private static readonly string URI_GetLevelMapping = StringTable.Get(-417496750);
    private static readonly string URI_UploadDrawingModelData = StringTable.Get(-417496414);
    private static readonly string URI_GetViewBuildings = StringTable.Get(-417496340);
    private static readonly string URI_GetSiteRestrictions = StringTable.Get(-417496331);
    private static readonly string URI_GetViewSites = StringTable.Get(-417496539);
    private static readonly string URI_SendVersionInfo = StringTable.Get(-417496522);
    private static readonly string URI_ResetVersionInfo = StringTable.Get(-417496551);
    private static readonly string URI_UploadXsltConvertedFile = StringTable.Get(-417499946);
    private static readonly string URI_StoreBuildingModel = StringTable.Get(-417496173);
    private static readonly string URI_GetResetShownPluginVersion = StringTable.Get(-417496104);
    private static readonly string URI_AddToolbar = StringTable.Get(-417496283);
    private static readonly string URI_GetRevitVersionInfo = StringTable.Get(-417496289);
}

internal static class XmlResponseExtensions
{
    /// <summary>
    /// Reads the value of a service reply the way ApiClient's calls do: the value member of the
    /// reply's root.
    /// </summary>
    public static T QuickDeserialize<T>(this XElement response)
    {
        return (T)new NullableValueConverter().ReadMemberValue(typeof(T), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), response, StringResolver.Decode(344104121));
    }
}
