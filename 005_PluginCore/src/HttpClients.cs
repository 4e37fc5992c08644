/*
 * Wraps a set of remote service operations as typed methods on a client built on
 * ApplicationContextBase. Each public method starts from CreateRequest, which puts the stored
 * username and program on the request. It then chains its own named arguments, hands the request
 * to the inherited Send, and where a value is expected, turns the reply into the declared type
 * with Deserializer. Each operation name is looked up in StringTable by a numeric key. The only
 * state shared between calls is the three fields set when the object is built.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// ComVisible(false) keeps this class out of COM type libraries even when the assembly itself is
/// exposed to COM.
/// </summary>
[ComVisible(false)]
public class CadServiceClient : ApplicationContextBase
{
    /// <summary>
    /// Holds the username passed to the constructor; CreateRequest adds it to every request as the
    /// first argument.
    /// </summary>
    protected string ServiceName;
    protected CADServiceCommandsCADProgramEnum ServiceCommand;
    /// <summary>
    /// Starts at 1 and is read on every CreateRequest call, so a subclass that changes it affects
    /// every request built afterwards.
    /// </summary>
    protected int ApiVersion = 1;

    /// <summary>
    /// pluginVersion and computerDetails go straight to the base constructor; leaving out
    /// computerDetails passes null.
    /// </summary>
    public CadServiceClient(string username, CADServiceCommandsCADProgramEnum program, string pluginVersion, string computerDetails = null)
        : base(pluginVersion, computerDetails, false)
    {
        ServiceName = username;
        ServiceCommand = program;
    }

    /// <summary>
    /// Every operation goes through here: the request gets the operation name and ApiVersion, then
    /// the username and program, so these two arguments always come before the ones the caller
    /// chains on.
    /// </summary>
    protected RpcRequest CreateRequest(string name)
    {
        var request = new RpcRequest(name, ApiVersion);

        request.Add("BIM360Username", ServiceName);
        request.AddObject("UsersProgram", ServiceCommand);
        return request;
    }

    /// <summary>
    /// The reply from Send is not read, so the caller gets no result back; the timestamp and
    /// bounding box go through AddObject, like the other non-primitive values.
    /// </summary>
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

        // The same decode pattern is used by every typed call below: the target type, one shared
        // StringTable entry, the DbNull marker from XmlValueSerializer, the raw reply and the
        // element name "root". The cast assumes Deserialize returns exactly that type.
        return (ViewCaptureGroup)Deserializer.Deserialize(typeof(ViewCaptureGroup), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// The model id is sent here under the key "ModelID", while GetViewCaptureGroup sends a model
    /// id under "BuildingModelID".
    /// </summary>
    public List<ViewCaptureGroup> GetViewCaptureGroups(int buildingmodelId)
    {
        var req = CreateRequest(StringTable.Get(-417496666))
            .Add("ModelID", buildingmodelId);

        var res = Send(req);

        return (List<ViewCaptureGroup>)Deserializer.Deserialize(typeof(List<ViewCaptureGroup>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// Both ids are plain ints and are always sent, so no argument can be left out here.
    /// </summary>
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
    /// ModelID is an int? and is handed to AddObject as it is, so a caller may pass null for the
    /// model id; GetLevelMapping and GetSiteRestrictions follow the same rule.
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
    /// exportType is a plain int, and salt and revitFile are added as given, including when they
    /// are null.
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
    /// Takes no arguments of its own, so the request carries only the username and program that
    /// CreateRequest adds.
    /// </summary>
    public List<ViewSite> GetViewSites()
    {
        var req = CreateRequest(StringTable.Get(-417496539));

        var res = Send(req);

        return (List<ViewSite>)Deserializer.Deserialize(typeof(List<ViewSite>), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// Builds the same request as CancelSession, with a single "BIM360ID" argument; the two differ
    /// only in the operation name taken from StringTable. Neither reads the reply.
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
    /// The lists, and the nullable mesh type id, go through AddObject, while the scalar values use
    /// Add. The chain adds the arguments in the same order as the parameters. The reply is decoded
    /// as UploadResult.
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

        var res = Send(req);

        return (UploadResult)Deserializer.Deserialize(typeof(UploadResult), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// gfaShapeTypeId may be null and goes through AddObject; the other ids and strings use Add.
    /// </summary>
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
    /// Sends only the common arguments. The reply is held in res but never returned, so the caller
    /// learns nothing beyond the call returning.
    /// </summary>
    public void PingService()
    {
        var req = CreateRequest(StringTable.Get(-417496104));

        var res = Send(req);
    }

    /// <summary>
    /// The reply is decoded as bool and then unboxed. By C# rules, unboxing a null result throws,
    /// so this cast needs Deserialize to return a value.
    /// </summary>
    public bool CheckAvailability(string identifier)
    {
        var req = CreateRequest(StringTable.Get(-417496283))
            .Add("Identifier", identifier);

        var res = Send(req);

        return (bool)Deserializer.Deserialize(typeof(bool), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }

    /// <summary>
    /// clientVersion is the only argument of its own; the reply is decoded as ResponseVersionInfo
    /// with the same shared pattern as the other typed calls.
    /// </summary>
    public ResponseVersionInfo GetVersionInfo(string clientVersion)
    {
        var req = CreateRequest(StringTable.Get(-417496289))
            .Add("ClientVersion", clientVersion);

        var res = Send(req);

        return (ResponseVersionInfo)Deserializer.Deserialize(typeof(ResponseVersionInfo), StringTable.Get(-417500389), XmlValueSerializer.DbNullValue(), res, "root");
    }
}

