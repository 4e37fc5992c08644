/*
 * Typed client for a remote service reached through the ApiClient base. Each public method builds
 * a named request with BuildRequest, adds its own arguments, sends it with ExecuteRequest and,
 * where a result is expected, converts the returned XML element to the declared return type. Every
 * request carries the service token, user id and program kind given to the constructor, plus
 * ApiVersion. The string passed to BuildRequest, not the C# method name, decides which server
 * operation runs. Void methods discard the response.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Net.Http;
using Autodesk.Revit.DB;

[ComVisible(false)]
public class CadRpcClient : ApiClient
{
    /// <summary>
    /// These fields are protected and writable, and BuildRequest reads them again for each request,
    /// so a change made by a subclass affects every later call.
    /// </summary>
    protected string ServiceToken;
    protected int UserId;
    protected PluginCore.RPC.CADProgramEnum ProgramKind;
    /// <summary>
    /// Version number stamped on every request; it is 1 unless a subclass changes it.
    /// </summary>
    protected int ApiVersion = 1;

    /// <summary>
    /// Stores the identity values that BuildRequest attaches to each request; url and
    /// authenticationToken go only to the base constructor, and authenticationToken defaults to
    /// null.
    /// </summary>
    public CadRpcClient(string serviceToken, int userId, PluginCore.RPC.CADProgramEnum program, string url, string authenticationToken = null) : base(url, authenticationToken, false)
    {
        this.ServiceToken = serviceToken;
        this.UserId = userId;
        this.ProgramKind = program;
    }

    /// <summary>
    /// Creates a request for the given remote function and attaches the shared identity: token and
    /// user id as attributes, program kind as a value. Callers chain further AddAttribute and
    /// AddValue calls onto the returned request. Throughout this class, strings, bools and
    /// non-nullable numbers go through AddAttribute, while enums, lists, model objects, byte arrays
    /// and nullable ints go through AddValue.
    /// </summary>
    protected ApiClient.ApiRequest BuildRequest(string functionName)
    {
        ApiClient.ApiRequest request = new ApiClient.ApiRequest(functionName, this.ApiVersion);
        request.AddAttribute("serviceToken", this.ServiceToken);
        request.AddAttribute("userId", this.UserId);
        request.AddValue("program", this.ProgramKind);
        return request;
    }

    /// <summary>
    /// Sends the entry to LogCADFunctionError and ignores any response content.
    /// </summary>
    public void LogError(PluginCore.RPC.PririLorErrorLogEntry entry)
    {
        this.ExecuteRequest(BuildRequest("LogCADFunctionError").AddValue("entry", entry));
    }

    /// <summary>
    /// Sends the comment and its locations to UploadComment and reads an int back. The cast unboxes
    /// the converter's result, so a null result throws instead of becoming 0.
    /// </summary>
    public System.Int32 CreateViewComment(PluginCore.RPC.BoxViewComment comment, System.Collections.Generic.List<PluginCore.RPC.BoxCommentLocationModel> locations)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("UploadComment").AddValue("comment", comment).AddValue("locations", locations));
        // ReadMemberValue gets the target type, a fixed type label, the DbNull marker from
        // XmlObjectMapper, the response and a member name; every method here passes the same label
        // and member name and differs only in the target type.
        return (System.Int32)new NullableValueConverter().ReadMemberValue(typeof(System.Int32), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Calls UploadView with the view's unique id and returns the int read from the response.
    /// </summary>
    public System.Int32 CreateFolder(System.String viewUniqueId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("UploadView").AddAttribute("viewUniqueId", viewUniqueId));
        return (System.Int32)new NullableValueConverter().ReadMemberValue(typeof(System.Int32), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Reports ViewUploadCompleted for the listed view ids in the given project; no result is read.
    /// </summary>
    public void SetItemsWithIndex(System.Collections.Generic.List<System.String> viewUniqueIds, System.Int32 projectId)
    {
        this.ExecuteRequest(this.BuildRequest("ViewUploadCompleted").AddValue("viewUniqueIds", viewUniqueIds).AddAttribute("projectId", projectId));
    }

    /// <summary>
    /// Fetches the whole list of project settings; only the identity fields from BuildRequest are
    /// sent.
    /// </summary>
    public System.Collections.Generic.List<PluginCore.RPC.PluginProjectSetting> GetProjectSettings()
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetProjectSettings"));
        return (System.Collections.Generic.List<PluginCore.RPC.PluginProjectSetting>)new NullableValueConverter().ReadMemberValue(typeof(System.Collections.Generic.List<PluginCore.RPC.PluginProjectSetting>), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// SearchFiles, PrepareUpload, ListFiles and StartUpload take the same five arguments and send
    /// them the same way; they differ only in the remote function (GetViewsI, GetUploadDataV2,
    /// GetViewsII, GetUploadData) and in the type the reply is converted to. The map and the
    /// nullable revitLinkId go through AddValue, the other three as attributes.
    /// </summary>
    public System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile> SearchFiles(System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> modelIdUniqueIdsMap, System.Boolean forceUpload, System.String revitAuth, System.Nullable<System.Int32> revitLinkId, System.Int32 projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetViewsI").AddValue("modelIdUniqueIdsMap", modelIdUniqueIdsMap).AddAttribute("forceUpload", forceUpload).AddAttribute("revitAuth", revitAuth).AddValue("revitLinkId", revitLinkId).AddAttribute("projectId", projectId));
        return (System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile>)new NullableValueConverter().ReadMemberValue(typeof(System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile>), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    public PluginCore.RPC.CAD_BoxUploadData PrepareUpload(System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> modelIdUniqueIdsMap, System.Boolean forceUpload, System.String revitAuth, System.Nullable<System.Int32> revitLinkId, System.Int32 projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetUploadDataV2").AddValue("modelIdUniqueIdsMap", modelIdUniqueIdsMap).AddAttribute("forceUpload", forceUpload).AddAttribute("revitAuth", revitAuth).AddValue("revitLinkId", revitLinkId).AddAttribute("projectId", projectId));
        return (PluginCore.RPC.CAD_BoxUploadData)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.CAD_BoxUploadData), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    public System.Collections.Generic.List<PluginCore.RPC.PririLorFile> ListFiles(System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> modelIdUniqueIdsMap, System.Boolean forceUpload, System.String revitAuth, System.Nullable<System.Int32> revitLinkId, System.Int32 projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetViewsII").AddValue("modelIdUniqueIdsMap", modelIdUniqueIdsMap).AddAttribute("forceUpload", forceUpload).AddAttribute("revitAuth", revitAuth).AddValue("revitLinkId", revitLinkId).AddAttribute("projectId", projectId));
        return (System.Collections.Generic.List<PluginCore.RPC.PririLorFile>)new NullableValueConverter().ReadMemberValue(typeof(System.Collections.Generic.List<PluginCore.RPC.PririLorFile>), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Calls GetViewsBySheet with nothing beyond the shared identity and converts the reply to a
    /// folder list.
    /// </summary>
    public System.Collections.Generic.List<PluginCore.RPC.PririLorFolder> ListFolders()
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetViewsBySheet"));
        return (System.Collections.Generic.List<PluginCore.RPC.PririLorFolder>)new NullableValueConverter().ReadMemberValue(typeof(System.Collections.Generic.List<PluginCore.RPC.PririLorFolder>), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Looks a setting up by client id; GetProjectSettingById below looks one up by numeric project
    /// id through a separate remote function.
    /// </summary>
    public PluginCore.RPC.PluginProjectSetting GetProjectSetting(System.String clientId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetProjectSetting").AddAttribute("clientId", clientId));
        return (PluginCore.RPC.PluginProjectSetting)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.PluginProjectSetting), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Sends the client id to GetProjectClient and converts the reply to one key/value pair.
    /// </summary>
    public PluginCore.RPC.KeyValueStringString GetKeyValue(System.String inputClientId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetProjectClient").AddAttribute("inputClientId", inputClientId));
        return (PluginCore.RPC.KeyValueStringString)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.KeyValueStringString), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    public PluginCore.RPC.PluginProjectSetting GetProjectSettingById(System.Int32 projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetProjectSettingById").AddAttribute("projectId", projectId));
        return (PluginCore.RPC.PluginProjectSetting)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.PluginProjectSetting), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Here revitLinkId is required and sent as an attribute, unlike the upload methods, while
    /// projectId may be null and is therefore sent as a value.
    /// </summary>
    public PluginCore.RPC.PririLorSettings GetSettings(System.Int32 revitLinkId, System.Nullable<System.Int32> projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetSettings").AddAttribute("revitLinkId", revitLinkId).AddValue("projectId", projectId));
        return (PluginCore.RPC.PririLorSettings)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.PririLorSettings), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    public PluginCore.RPC.PririLorUploadData StartUpload(System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> modelIdUniqueIdsMap, System.Boolean forceUpload, System.String revitAuth, System.Nullable<System.Int32> revitLinkId, System.Int32 projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("GetUploadData").AddValue("modelIdUniqueIdsMap", modelIdUniqueIdsMap).AddAttribute("forceUpload", forceUpload).AddAttribute("revitAuth", revitAuth).AddValue("revitLinkId", revitLinkId).AddAttribute("projectId", projectId));
        return (PluginCore.RPC.PririLorUploadData)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.PririLorUploadData), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Sends one chunk to UploadChunk. This method sends exactly the bytes it is given; splitting
    /// the file and supplying ChunkNumber, totalChunks and byteLength is left to the caller.
    /// </summary>
    public void UploadFileContent(System.Byte[] data, PluginCore.RPC.BoxUploadMetaData metadata, System.Int64 byteLength, System.String projectHostId, System.Nullable<System.Int32> projectId, System.Int32 ChunkNumber, System.Int32 totalChunks)
    {
        this.ExecuteRequest(this.BuildRequest("UploadChunk").AddValue("data", data).AddValue("metadata", metadata).AddAttribute("byteLength", byteLength).AddAttribute("projectHostId", projectHostId).AddValue("projectId", projectId).AddAttribute("ChunkNumber", ChunkNumber).AddAttribute("totalChunks", totalChunks));
    }

    /// <summary>
    /// Calls UploadViews with the file list, the unique ids chosen for upload and an optional
    /// project id, and returns the list of strings from the reply.
    /// </summary>
    public System.Collections.Generic.List<System.String> FilterFileNames(System.Collections.Generic.List<PluginCore.RPC.PririLorFile> files, System.Collections.Generic.List<System.String> viewsToBeUploadedUniqueIds, System.Nullable<System.Int32> projectId)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("UploadViews").AddValue("files", files).AddValue("viewsToBeUploadedUniqueIds", viewsToBeUploadedUniqueIds).AddValue("projectId", projectId));
        return (System.Collections.Generic.List<System.String>)new NullableValueConverter().ReadMemberValue(typeof(System.Collections.Generic.List<System.String>), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Both validation methods call ValidateUploadViews; this one sends no projectId, the next one
    /// adds it as an attribute. serviceExceptionIfInvalid is forwarded to the server unchanged.
    /// </summary>
    public PluginCore.RPC.ValidationResult ValidateSelection(System.Collections.Generic.List<PluginCore.RPC.PririLorFile> filesToUpload, System.Collections.Generic.List<System.String> viewsToBeUploadedUniqueIds, System.Boolean serviceExceptionIfInvalid)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("ValidateUploadViews").AddValue("filesToUpload", filesToUpload).AddValue("viewsToBeUploadedUniqueIds", viewsToBeUploadedUniqueIds).AddAttribute("serviceExceptionIfInvalid", serviceExceptionIfInvalid));
        return (PluginCore.RPC.ValidationResult)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.ValidationResult), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    public PluginCore.RPC.ValidationResult ValidateSelectionWithLimit(System.Collections.Generic.List<PluginCore.RPC.PririLorFile> filesToUpload, System.Collections.Generic.List<System.String> viewsToBeUploadedUniqueIds, System.Int32 projectId, System.Boolean serviceExceptionIfInvalid)
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("ValidateUploadViews").AddValue("filesToUpload", filesToUpload).AddValue("viewsToBeUploadedUniqueIds", viewsToBeUploadedUniqueIds).AddAttribute("projectId", projectId).AddAttribute("serviceExceptionIfInvalid", serviceExceptionIfInvalid));
        return (PluginCore.RPC.ValidationResult)new NullableValueConverter().ReadMemberValue(typeof(PluginCore.RPC.ValidationResult), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }

    /// <summary>
    /// Returns the boolean from UseServerRenderingForSheetThumbnailsSettingEnabled; as with the int
    /// methods, a null result makes the unboxing cast throw.
    /// </summary>
    public System.Boolean CheckAvailability()
    {
        System.Xml.Linq.XElement _res = this.ExecuteRequest(this.BuildRequest("UseServerRenderingForSheetThumbnailsSettingEnabled"));
        return (System.Boolean)new NullableValueConverter().ReadMemberValue(typeof(System.Boolean), "Editor.Models.CL", XmlObjectMapper.DbNullValue(), _res, "nvarcharviewid");
    }
}
