using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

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
