using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public class CadServiceClient : ApplicationContextBase
{
    protected string ServiceName;
    protected CADServiceCommandsCADProgramEnum ServiceCommand;
    /// <summary>
    /// Sent with each request as the API version; changing it changes every call this client makes.
    /// </summary>
    protected int ApiVersion = 1;

    /// <summary>
    /// The base constructor receives false as its third argument for both clients. The program
    /// value is serialized into every request by CreateRequest.
    /// </summary>
    public CadServiceClient(string username, CADServiceCommandsCADProgramEnum program, string pluginVersion, string computerDetails = null)
        : base(pluginVersion, computerDetails, false)
    {
        ServiceName = username;
        ServiceCommand = program;
    }

    /// <summary>
    /// Each operation gets its name from StringTable and then adds its own fields onto the shared
    /// request. Field names are string keys, so renaming one here without the matching change on
    /// the service breaks that call.
    /// </summary>
    protected RpcRequest CreateRequest(string name)
    {
        var request = new RpcRequest(name, ApiVersion);

        // Every request built here carries the same identity pair, so the service can tell callers
        // apart; any method that bypasses CreateRequest sends neither field.
        request.Add("BIM360Username", ServiceName);
        request.AddObject("UsersProgram", ServiceCommand);
        return request;
    }

    public void SubmitCaptureElement(string identifier, int projectId, string fileName, CaptureElementTypeEnum elementType, DateTime captureTime, AppAABB bBox)
    {
        var req = CreateRequest(StringTable.Get(-417496889))
            .Add("Identifier", identifier)
            .Add("ProjectID", projectId)
            .Add("FileName", fileName)
            .AddObject("CaptureElementType", elementType)
            .AddObject("CaptureTime", captureTime)
            .AddObject("BoundingBox", bBox);

        Send(req);
    }

    public ViewCaptureGroup GetViewCaptureGroup(int buildingModelId, string fileName)
    {
        var req = CreateRequest(StringTable.Get(-417497019))
            .Add("BuildingModelID", buildingModelId)
            .Add("FileName", fileName);

        var res = Send(req);

        // All reads share one pattern: the reply is deserialized from its "root" element into the
        // requested type, with the DbNull marker from XmlValueSerializer standing in for null
        // values. A reply of another shape makes the cast or the deserializer fail rather than
        // return partial data.
        return (ViewCaptureGroup)Deserializer.Deserialize(typeof(ViewCaptureGroup), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<ViewCaptureGroup> GetViewCaptureGroups(int buildingmodelId)
    {
        var req = CreateRequest(StringTable.Get(-417496666))
            .Add("ModelID", buildingmodelId);

        var res = Send(req);

        return (List<ViewCaptureGroup>)Deserializer.Deserialize(typeof(List<ViewCaptureGroup>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<string> GetViewNames(int projectId, int modelId)
    {
        var req = CreateRequest(StringTable.Get(-417496699))
            .Add("ProjectID", projectId)
            .Add("ModelID", modelId);

        var res = Send(req);

        return (List<string>)Deserializer.Deserialize(typeof(List<string>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<ViewBuildingModel> GetViewBuildingModels(int projectId)
    {
        var req = CreateRequest(StringTable.Get(-417496588))
            .Add("ProjectID", projectId);

        var res = Send(req);

        return (List<ViewBuildingModel>)Deserializer.Deserialize(typeof(List<ViewBuildingModel>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public BuildingStatus GetBuildingStatus(int buildingModelId)
    {
        var req = CreateRequest(StringTable.Get(-417496785))
            .Add("ModelID", buildingModelId);

        var res = Send(req);

        return (BuildingStatus)Deserializer.Deserialize(typeof(BuildingStatus), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// GetDrawingExportSettings, GetLevelMapping and GetSiteRestrictions all accept a null modelId,
    /// which goes to the service as a null ModelID.
    /// </summary>
    public DrawingExportSettings GetDrawingExportSettings(int projectId, int? modelId)
    {
        var req = CreateRequest(StringTable.Get(-417496777))
            .Add("ProjectID", projectId)
            .AddObject("ModelID", modelId);

        var res = Send(req);

        return (DrawingExportSettings)Deserializer.Deserialize(typeof(DrawingExportSettings), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// The salt goes with this request, with GetBuildingModelSelection and UploadFragments, and
    /// with GetFolderId on the other client. Each method takes it as an argument; none of the
    /// clients store it.
    /// </summary>
    public ExportSettings GetExportSettings(int projectId, string salt, string revitFile, int exportType)
    {
        var req = CreateRequest(StringTable.Get(-417496734))
            .Add("ProjectID", projectId)
            .Add("Salt", salt)
            .Add("RevitFile", revitFile)
            .Add("ExportType", exportType);

        var res = Send(req);

        return (ExportSettings)Deserializer.Deserialize(typeof(ExportSettings), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public LevelMapping GetLevelMapping(int projectId, int? modelId)
    {
        var req = CreateRequest(StringTable.Get(-417496750))
            .Add("ProjectID", projectId)
            .AddObject("ModelID", modelId);

        var res = Send(req);

        return (LevelMapping)Deserializer.Deserialize(typeof(LevelMapping), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public DrawingModelData GetDrawingModelData(int projectId, string fileName)
    {
        var req = CreateRequest(StringTable.Get(-417496414))
            .Add("ProjectID", projectId)
            .Add("FileName", fileName);

        var res = Send(req);

        return (DrawingModelData)Deserializer.Deserialize(typeof(DrawingModelData), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<ViewBuilding> GetViewBuildings(int projectId)
    {
        var req = CreateRequest(StringTable.Get(-417496340))
            .Add("ProjectID", projectId);

        var res = Send(req);

        return (List<ViewBuilding>)Deserializer.Deserialize(typeof(List<ViewBuilding>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public SiteRestrictions GetSiteRestrictions(int projectId, int? modelId)
    {
        var req = CreateRequest(StringTable.Get(-417496331))
            .Add("ProjectID", projectId)
            .AddObject("ModelID", modelId);

        var res = Send(req);

        return (SiteRestrictions)Deserializer.Deserialize(typeof(SiteRestrictions), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// Nothing is sent beyond the identity fields, so the result depends only on who is asking.
    /// </summary>
    public List<ViewSite> GetViewSites()
    {
        var req = CreateRequest(StringTable.Get(-417496539));

        var res = Send(req);

        return (List<ViewSite>)Deserializer.Deserialize(typeof(List<ViewSite>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// ReleaseSession and CancelSession send the same single field and differ only in the operation
    /// name taken from StringTable.
    /// </summary>
    public void ReleaseSession(string bim360ID)
    {
        var req = CreateRequest(StringTable.Get(-417496522))
            .Add("BIM360ID", bim360ID);

        Send(req);
    }

    public void CancelSession(string bim360ID)
    {
        var req = CreateRequest(StringTable.Get(-417496551))
            .Add("BIM360ID", bim360ID);

        Send(req);
    }

    /// <summary>
    /// Lists and nullable ids go through AddObject, plain values through Add. The auth token and
    /// salt are passed in by the caller on each upload and are not kept on the client.
    /// </summary>
    public UploadResult UploadFragments(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> only, int revitLinkMode, int? bulkExportMeshesTypeId, bool drawings, string revitFileName, string salt, string bimelementsAuthToken, string linkedModelName)
    {
        var req = CreateRequest(StringTable.Get(-417499946))
            .AddObject("Levels", levels)
            .AddObject("Fragments", fragments)
            .AddObject("Only", only)
            .Add("RevitLinkMode", revitLinkMode)
            .AddObject("BulkExportMeshesTypeId", bulkExportMeshesTypeId)
            .Add("Drawings", drawings)
            .Add("RevitFileName", revitFileName)
            .Add("Salt", salt)
            .Add("BimElementsAuthToken", bimelementsAuthToken)
            .Add("LinkedModelName", linkedModelName);

        // The UploadResult comes back only after Send returns, so an upload blocks until the
        // service answers.
        var res = Send(req);

        return (UploadResult)Deserializer.Deserialize(typeof(UploadResult), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public BuildingModelSelection GetBuildingModelSelection(int projectId, int buildingTypeTypeId, int? gfaShapeTypeId, string buildingSubType, string salt)
    {
        var req = CreateRequest(StringTable.Get(-417496173))
            .Add("ProjectID", projectId)
            .Add("BuildingTypeTypeId", buildingTypeTypeId)
            .AddObject("GFAShapeTypeId", gfaShapeTypeId)
            .Add("BuildingSubType", buildingSubType)
            .Add("Salt", salt);

        var res = Send(req);

        return (BuildingModelSelection)Deserializer.Deserialize(typeof(BuildingModelSelection), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// Only the round trip matters here; the reply is read into a variable that is never used, so
    /// reaching the service without an exception is the whole check.
    /// </summary>
    public void PingService()
    {
        var req = CreateRequest(StringTable.Get(-417496104));

        // Any failure shows up only as an exception from Send.
        var res = Send(req);
    }

    public bool CheckAvailability(string identifier)
    {
        var req = CreateRequest(StringTable.Get(-417496283))
            .Add("Identifier", identifier);

        var res = Send(req);

        // The reply is unboxed straight to bool, so an empty or null value in the reply does not
        // turn into false; it fails the cast instead.
        return (bool)Deserializer.Deserialize(typeof(bool), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public ResponseVersionInfo GetVersionInfo(string clientVersion)
    {
        var req = CreateRequest(StringTable.Get(-417496289))
            .Add("ClientVersion", clientVersion);

        var res = Send(req);

        return (ResponseVersionInfo)Deserializer.Deserialize(typeof(ResponseVersionInfo), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }
}

[ComVisible(false)]
public class PririLorClient : ApplicationContextBase
{
    protected string ClientToken;
    protected int ProjectId;
    protected CADProgramEnum Program;
    /// <summary>
    /// Sent with each request as the API version, like ApiVersion in CadServiceClient; the two are
    /// kept separately, so changing one does not change the other.
    /// </summary>
    protected int Version = 1;

    /// <summary>
    /// The token is stored and sent as the username; userId is kept in the ProjectId field and goes
    /// out as BoxUserID.
    /// </summary>
    public PririLorClient(string token, int userId, CADProgramEnum progam, string pluginVersion, string computerDetails = null)
        : base(pluginVersion, computerDetails, false)
    {
        ClientToken = token;
        ProjectId = userId;
        Program = progam;
    }

    protected RpcRequest CreateBoxRequest(string name)
    {
        var request = new RpcRequest(name, Version);

        // The stored token goes out under the same "BIM360Username" key that CadServiceClient uses
        // for its name, so both clients present one identity field to the service.
        request.Add("BIM360Username", ClientToken);
        // The constructor argument passed as userId ends up here as "BoxUserID" on every request
        // from this client.
        request.Add("BoxUserID", ProjectId);
        request.AddObject("UsersProgram", Program);
        return request;
    }

    public void SubmitErrorLog(PririLorErrorLogEntry e)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489475))
            .AddObject("Error", e);

        Send(req);
    }

    public int AddViewComment(BoxViewComment comment, List<BoxCommentLocationModel> currentView)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489510))
            .AddObject("Comment", comment)
            .AddObject("ViewList", currentView);

        var res = Send(req);

        // The new comment's id is unboxed to int, so a null reply throws instead of giving 0.
        return (int)Deserializer.Deserialize(typeof(int), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public int GetFolderId(string salt)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489470))
            .Add("Salt", salt);

        var res = Send(req);

        // Same as above: a null reply throws at the int cast.
        return (int)Deserializer.Deserialize(typeof(int), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public void UpdateFileTags(List<string> fileName, int projectId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489622))
            .AddObject("Filenames", fileName)
            .Add("ProjectID", projectId);

        Send(req);
    }

    public List<PluginProjectSetting> GetProjectSettings()
    {
        var req = CreateBoxRequest(StringTable.Get(-417489567));

        var res = Send(req);

        return (List<PluginProjectSetting>)Deserializer.Deserialize(typeof(List<PluginProjectSetting>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// ListCadFiles, GetUploadData, ListPririLorFiles and GetBoxUploadData send the same five fields
    /// and differ only in operation name and result type. A change to one field list should be
    /// checked against the other three.
    /// </summary>
    public List<CAD_BoxFile> ListCadFiles(List<KeyValueStringString> currentFiles, bool recursive, string folderID, int? onlyForProjectId, int userreadTokensId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489588))
            .AddObject("CurrentFiles", currentFiles)
            .Add("Recursive", recursive)
            .Add("FolderID", folderID)
            .AddObject("OnlyForProjectID", onlyForProjectId)
            .Add("UserReadTokensID", userreadTokensId);

        var res = Send(req);

        return (List<CAD_BoxFile>)Deserializer.Deserialize(typeof(List<CAD_BoxFile>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public CAD_BoxUploadData GetUploadData(List<KeyValueStringString> currentFiles, bool recursive, string folderID, int? onlyForProjectId, int userreadTokensId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489165))
            .AddObject("CurrentFiles", currentFiles)
            .Add("Recursive", recursive)
            .Add("FolderID", folderID)
            .AddObject("OnlyForProjectID", onlyForProjectId)
            .Add("UserReadTokensID", userreadTokensId);

        var res = Send(req);
        return (CAD_BoxUploadData)Deserializer.Deserialize(typeof(CAD_BoxUploadData), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<PririLorFile> ListPririLorFiles(List<KeyValueStringString> currentFiles, bool recursive, string folderID, int? projectId, int userReadTokensId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489192))
            .AddObject("CurrentFiles", currentFiles)
            .Add("Recursive", recursive)
            .Add("FolderID", folderID)
            .AddObject("OnlyForProjectID", projectId)
            .Add("UserReadTokensID", userReadTokensId);

        var res = Send(req);
        return (List<PririLorFile>)Deserializer.Deserialize(typeof(List<PririLorFile>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public List<PririLorFolder> ListPririLorFolders()
    {
        var req = CreateBoxRequest(StringTable.Get(-417489367));

        var res = Send(req);

        return (List<PririLorFolder>)Deserializer.Deserialize(typeof(List<PririLorFolder>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public PluginProjectSetting GetProjectSetting(string fileName)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489349))
            .Add("FileName", fileName);

        var res = Send(req);

        return (PluginProjectSetting)Deserializer.Deserialize(typeof(PluginProjectSetting), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public KeyValueStringString GetKeyValue(string fileName)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489405))
            .Add("FileName", fileName);

        var res = Send(req);

        return (KeyValueStringString)Deserializer.Deserialize(typeof(KeyValueStringString), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public PluginProjectSetting GetProjectSettingById(int projectID)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489289))
            .Add("ProjectID", projectID);

        var res = Send(req);

        return (PluginProjectSetting)Deserializer.Deserialize(typeof(PluginProjectSetting), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// A null userId is passed through to the service as a null UserID.
    /// </summary>
    public PririLorSettings GetPririLorSettings(int projectID, int? userId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489338))
            .Add("ProjectID", projectID)
            .AddObject("UserID", userId);

        var res = Send(req);

        return (PririLorSettings)Deserializer.Deserialize(typeof(PririLorSettings), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public PririLorUploadData GetBoxUploadData(List<KeyValueStringString> currentFiles, bool recursive, string folderID, int? onlyForProjectId, int userreadTokensId)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489010))
            .AddObject("CurrentFiles", currentFiles)
            .Add("Recursive", recursive)
            .Add("FolderID", folderID)
            .AddObject("OnlyForProjectID", onlyForProjectId)
            .Add("UserReadTokensID", userreadTokensId);

        var res = Send(req);
        return (PririLorUploadData)Deserializer.Deserialize(typeof(PririLorUploadData), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public void UploadFileContent(byte[] fileContent, BoxUploadMetaData fileInfo, long size, string fileName, int? folderID, int projectId, int mode)
    {
        // The whole file is carried in the request as a byte array, so memory use grows with the
        // file. Size is sent separately from the array and is not checked against its length here.
        var req = CreateBoxRequest(StringTable.Get(-417489003))
            .AddObject("FileContent", fileContent)
            .AddObject("Info", fileInfo)
            .Add("Size", size)
            .Add("FileName", fileName)
            .AddObject("FolderID", folderID)
            .Add("ProjectID", projectId)
            .Add("Mode", mode);

        Send(req);
    }

    /// <summary>
    /// Both the file list and the folder-name list go through AddObject; a null folderID is sent as
    /// null.
    /// </summary>
    public List<string> ValidateFileNames(List<PririLorFile> files, List<string> folderNamesAndIntegersContains, int? folderID)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489103))
            .AddObject("Files", files)
            .AddObject("FolderNamesAndIntegersContains", folderNamesAndIntegersContains)
            .AddObject("FolderID", folderID);

        var res = Send(req);

        return (List<string>)Deserializer.Deserialize(typeof(List<string>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    public ValidationResult ValidateFiles(List<PririLorFile> files, List<string> folderNamesAndIntegersContains, bool getNewIDNameAndSHA1)
    {
        var req = CreateBoxRequest(StringTable.Get(-417489087))
            .AddObject("Files", files)
            .AddObject("FolderNamesAndIntegersContains", folderNamesAndIntegersContains)
            .Add("GetNewIDNameAndSHA1", getNewIDNameAndSHA1);

        var res = Send(req);

        return (ValidationResult)Deserializer.Deserialize(typeof(ValidationResult), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// Same fields as ValidateFiles plus Mode; the two use different operation names, so the
    /// service treats them as separate calls.
    /// </summary>
    public ValidationResult ValidateFilesWithLimit(List<PririLorFile> files, List<string> folderNamesAndIntegersContains, int mode, bool getNewIDNameAndSHA1)
    {
        var req = CreateBoxRequest(StringTable.Get(-417496903))
            .AddObject("Files", files)
            .AddObject("FolderNamesAndIntegersContains", folderNamesAndIntegersContains)
            .Add("Mode", mode)
            .Add("GetNewIDNameAndSHA1", getNewIDNameAndSHA1);

        var res = Send(req);

        return (ValidationResult)Deserializer.Deserialize(typeof(ValidationResult), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// As with CheckAvailability, an empty reply throws at the bool cast instead of meaning "not
    /// authenticated".
    /// </summary>
    public bool IsAuthenticated()
    {
        var req = CreateBoxRequest(StringTable.Get(-417496956));

        var res = Send(req);

        return (bool)Deserializer.Deserialize(typeof(bool), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }
}
