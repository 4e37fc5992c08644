/*
 * Wraps the remote calls of a CAD add-in. Each public method gets a request from CreateRequest,
 * which stamps it with the partner name, the CAD program enum and the API version. The method then
 * chains its own fields, runs the request through the inherited ExecuteRequest and, if it returns
 * data, converts the result with QuickDeserialize. The two values stored by the constructor are
 * the only state the methods share, so one client instance serves one CAD program. Methods
 * declared void drop whatever ExecuteRequest returns.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using PluginCore.RPC;
using PluginCore.Shared;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

#nullable enable

[System.Runtime.InteropServices.ComVisible(false)]
public partial class CadServiceClient : ApiClient
{
    /// <summary>
    /// Sent as the PartnerId attribute on every request that CreateRequest builds.
    /// </summary>
    protected string programName;
    /// <summary>
    /// Sent as the cad_program value on every request, so all calls from one instance name the same
    /// program.
    /// </summary>
    protected CADServiceCommandsCADProgramEnum programEnum;
    /// <summary>
    /// Passed to every ApiRequest; nothing in this class reassigns it, so requests go out with
    /// version 1 unless a subclass changes it.
    /// </summary>
    protected int apiVersion = 1;

    /// <summary>
    /// The domain, the optional path and a fixed false go straight to ApiClient; only the program
    /// name and enum are kept here.
    /// </summary>
    public CadServiceClient(string programName, CADServiceCommandsCADProgramEnum programEnum, string domain, string path = null) : base(domain, path, false)
    {
        this.programName = programName;
        this.programEnum = programEnum;
    }

    /// <summary>
    /// Every public method starts here, so the common fields are set before each caller chains its
    /// own attributes and values onto the returned request.
    /// </summary>
    protected ApiRequest CreateRequest(string val)
    {
        var msg = new ApiRequest(val, apiVersion);
        msg.AddAttribute("PartnerId", programName);
        msg.AddValue("cad_program", programEnum);

        return msg;
    }

    /// <summary>
    /// Reports one capture and returns nothing. The key, project id and name go through
    /// AddAttribute, while the element type, time and bounding box go through AddValue.
    /// </summary>
    public void ReportCapture(string captureKey, int projectId, string name, CaptureElementTypeEnum elementType, DateTime captureTime, AppAABB boundingBox)
    {
        var msgCapture = CreateRequest(URI_UploadFileRequest);

        ExecuteRequest(msgCapture
            .AddAttribute("captureKey", captureKey)
            .AddAttribute("projectId", projectId)
            .AddAttribute("name", name)
            .AddValue("elementType", elementType)
            .AddValue("captureTime", captureTime)
            .AddValue("boundingBox", boundingBox));
    }

    /// <summary>
    /// Project id and view name are the lookup keys. The declared result is nullable, so callers
    /// should be ready for a missing group.
    /// </summary>
    public ViewCaptureGroup? GetCaptureGroup( int projectId, string viewName )
    {
        var msgCaptureGroup = CreateRequest(URI_GetViewCaptureGroup)
            .AddAttribute("projectId", projectId)
            .AddAttribute("viewName", viewName);

        var result = ExecuteRequest(msgCaptureGroup);

        return result.QuickDeserialize<ViewCaptureGroup>();
    }

    /// <summary>
    /// Uses the URI_ReCaptureViewGroup request with only the project id and reads the reply as a
    /// list of groups.
    /// </summary>
    public List<ViewCaptureGroup>? GetCaptureGroups(int projectId)
    {
        var msgCaptureGroup = CreateRequest(URI_ReCaptureViewGroup)
            .AddAttribute("projectId", projectId);

        var result = ExecuteRequest(msgCaptureGroup);

        return result.QuickDeserialize<List<ViewCaptureGroup>>();
    }

    /// <summary>
    /// Both ids are sent as attributes. The list is nullable, and so is each name in it.
    /// </summary>
    public List<string?>? GetLevelNames(int projectId, int buildingId)
    {
        var msgLevelNames = CreateRequest(URI_GetLevelNamesFromSharedCoordinateParameter)
            .AddAttribute("projectId", projectId)
            .AddAttribute("buildingId", buildingId);

        var result = ExecuteRequest(msgLevelNames);

        return result.QuickDeserialize<List<string?>>();
    }

    public List<ViewBuildingModel>? GetBuildingModels(int projectId)
    {
        var msgBuildingModel = CreateRequest(URI_GetViewBuildingModels)
            .AddAttribute("projectId", projectId);

        var result = ExecuteRequest(msgBuildingModel);

        return result.QuickDeserialize<List<ViewBuildingModel>>();
    }

    public BuildingStatus? GetBuildingStatus(int projectId)
    {
        var msgProgressStatus = CreateRequest(URI_GetProgressStatus)
            .AddAttribute("projectId", projectId);

        var result = ExecuteRequest(msgProgressStatus);

        return result.QuickDeserialize<BuildingStatus>();
    }

    /// <summary>
    /// localId may be null. Every int? argument in this class goes through AddValue rather than
    /// AddAttribute, this one included.
    /// </summary>
    public DrawingExportSettings? GetDrawingExportSettings( int projectId, int? localId )
    {
        var msgCaptureGroup = CreateRequest(URI_GetDrawingExportSettings)
            .AddAttribute("projectId", projectId)
            .AddValue("localId", localId);

        var result = ExecuteRequest(msgCaptureGroup);

        return result.QuickDeserialize<DrawingExportSettings>();
    }

    /// <summary>
    /// The user name and add-on version are sent along with the project and view, so the returned
    /// settings can depend on who asks and which add-on build asks.
    /// </summary>
    public ExportSettings? GetExportSettings(int projectId, string viewName, string cad_user, int cad_addon_version)
    {
        var msgExportSettings = CreateRequest(URI_GetExportSettings)
            .AddAttribute("projectId", projectId)
            .AddAttribute("viewName", viewName)
            .AddAttribute("cad_user", cad_user)
            .AddAttribute("cad_addon_version", cad_addon_version);

        var result = ExecuteRequest(msgExportSettings);

        return result.QuickDeserialize<ExportSettings>();
    }

    /// <summary>
    /// Built the same way as GetDrawingExportSettings; only the request URI and the result type
    /// differ.
    /// </summary>
    public LevelMapping? GetLevelMapping( int projectId, int? localId )
    {
        var msg = CreateRequest(URI_GetLevelMapping)
            .AddAttribute("projectId", projectId)
            .AddValue("localId", localId);

        var result = ExecuteRequest(msg);

        return result.QuickDeserialize<LevelMapping>();
    }

    /// <summary>
    /// The file path is sent as an attribute of the URI_UploadDrawingModelData request, and the
    /// reply is read as DrawingModelData.
    /// </summary>
    public DrawingModelData? GetDrawingModelData( int projectId, string filePath )
    {
        var msgDrawingModelData = CreateRequest(URI_UploadDrawingModelData)
            .AddAttribute("projectId", projectId)
            .AddAttribute("filePath", filePath);

        var result = ExecuteRequest(msgDrawingModelData);

        return result.QuickDeserialize<DrawingModelData>();
    }

    public List<ViewBuilding>? GetBuildings(int projectId)
    {
        var msgViewBuilding = CreateRequest(URI_GetViewBuildings)
            .AddAttribute("projectId", projectId);

        var result = ExecuteRequest(msgViewBuilding);

        return result.QuickDeserialize<List<ViewBuilding>>();
    }

    public SiteRestrictions? GetSiteRestrictions(int projectId, int? siteId)
    {
        var msg = CreateRequest(URI_GetSiteRestrictions)
            .AddAttribute("projectId", projectId)
            .AddValue("siteId", siteId);

        var result = ExecuteRequest(msg);

        return result.QuickDeserialize<SiteRestrictions>();
    }

    /// <summary>
    /// Sends only the fields that CreateRequest sets, with no project id.
    /// </summary>
    public List<ViewSite>? GetSites()
    {
        var msgViewSite = CreateRequest(URI_GetViewSites);

        var result = ExecuteRequest(msgViewSite);

        return result.QuickDeserialize<List<ViewSite>>();
    }

    /// <summary>
    /// Sends the given name as the versionInfo attribute of the URI_SendVersionInfo request and
    /// discards the reply.
    /// </summary>
    public void RemoveByName(string name)
    {
        var msgVersionInfo = CreateRequest(URI_SendVersionInfo)
            .AddAttribute("versionInfo", name);

        ExecuteRequest(msgVersionInfo);
    }

    /// <summary>
    /// Sends the key as the targetKey attribute of the URI_ResetVersionInfo request and discards
    /// the reply.
    /// </summary>
    public void RemoveByKey(string key)
    {
        var msgResetVersionInfo = CreateRequest(URI_ResetVersionInfo)
            .AddAttribute("targetKey", key);

        ExecuteRequest(msgResetVersionInfo);
    }

    /// <summary>
    /// The three lists go through AddValue, along with the nullable siteId. The remaining scalars
    /// go through AddAttribute as given, so the nullable strings are passed on even when they are
    /// null.
    /// </summary>
    public UploadResult? UploadFragments(List<LevelInfo> levels, List<FragmentInfo> modelTypes, List<string> selectedLogTypes, int projectId, int? siteId, bool uploadToNew, string? facilityName, string? facilityKey, string? cad_user, string? cad_program_version)
    {
        var msgUpload = CreateRequest(URI_UploadXsltConvertedFile)
            .AddValue("levelInfo", levels)
            .AddValue("fragmentInfoList", modelTypes)
            .AddValue("selectedRoomDataTypes", selectedLogTypes)
            .AddAttribute("projectId", projectId)
            .AddValue("siteId", siteId)
            .AddAttribute("uploadToNew", uploadToNew)
            .AddAttribute("facilityName", facilityName)
            .AddAttribute("facilityKey", facilityKey)
            .AddAttribute("cad_user", cad_user)
            .AddAttribute("cad_program_version", cad_program_version);

        var result = ExecuteRequest(msgUpload);

        return result.QuickDeserialize<UploadResult>();
    }

    /// <summary>
    /// Uses the URI_StoreBuildingModel request, but the reply is read back as a
    /// BuildingModelSelection.
    /// </summary>
    public BuildingModelSelection? GetBuildingModelSelection(int projectId, int buildingId, int? localId, string? modelType, string? cad_user)
    {
        var msgStoreBuildingModel = CreateRequest(URI_StoreBuildingModel)
            .AddAttribute("projectId", projectId)
            .AddAttribute("buildingId", buildingId)
            .AddValue("localId", localId)
            .AddAttribute("modelType", modelType)
            .AddAttribute("cad_user", cad_user);

        var result = ExecuteRequest(msgStoreBuildingModel);

        return result.QuickDeserialize<BuildingModelSelection>();
    }

    /// <summary>
    /// Sends a request that carries only the fields CreateRequest sets and discards the reply.
    /// </summary>
    public void Ping()
    {
        var msg = CreateRequest(URI_GetResetShownPluginVersion);

        ExecuteRequest(msg);
    }

    /// <summary>
    /// The os string is the only extra field. Unlike the other lookups, the reply is deserialized
    /// straight to a non-nullable bool.
    /// </summary>
    public bool CheckAccess(string os)
    {
        var msgAddToolbar = CreateRequest(URI_AddToolbar)
            .AddAttribute("os", os);

        var result = ExecuteRequest(msgAddToolbar);

        return result.QuickDeserialize<bool>();
    }

    /// <summary>
    /// The user name is the only extra field. The reply is read as ResponseVersionInfo and may be
    /// null.
    /// </summary>
    public ResponseVersionInfo? GetVersionInfo(string cad_user)
    {
        var msg = CreateRequest(URI_GetRevitVersionInfo)
            .AddAttribute("cad_user", cad_user);

        var result = ExecuteRequest(msg);

        return result.QuickDeserialize<ResponseVersionInfo>();
    }
}
