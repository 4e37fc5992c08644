/*
 * Carries the metadata for one upload: file name, several optional numeric IDs, a list of
 * key/value properties and a file path. Properties pass values through unchanged. Most IDs are
 * nullable, so "not given" stays distinct from 0, and several members are marked optional for
 * System.Runtime.Serialization.
 */
namespace PluginCore.RPC;

using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[ComVisible(false)]
public class BoxUploadMetaData
{
    private string filename;
    /// <summary>
    /// Null by default. A caller that never sets it sends null, not 0.
    /// </summary>
    private int? masterID;
    private int? areaFileID;
    private int? folderID;
    /// <summary>
    /// Null on a new instance. Assign a list before adding entries, or a call to Add through the
    /// getter throws NullReferenceException.
    /// </summary>
    private List<KeyValueIntString> properties;
    private int? statusCodeID;
    private string dbePdfFilePath;
    private int? uploadLogID;
    private int? selectedPackageID;

    public string Filename
    {
        get { return this.filename; }
        set { this.filename = value; }
    }

    public int? MasterID
    {
        get { return this.masterID; }
        set { this.masterID = value; }
    }

    /// <summary>
    /// IsRequired = false declares this member optional to the data-contract attribute model, so
    /// its absence is not treated as an error. MasterID, FolderID and Filename carry no such
    /// attribute.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int? AreaFileID
    {
        get { return this.areaFileID; }
        set { this.areaFileID = value; }
    }

    public int? FolderID
    {
        get { return this.folderID; }
        set { this.folderID = value; }
    }

    public List<KeyValueIntString> Properties
    {
        get { return this.properties; }
        set { this.properties = value; }
    }

    [DataMember(IsRequired = false)]
    public int? StatusCodeID
    {
        get { return this.statusCodeID; }
        set { this.statusCodeID = value; }
    }

    /// <summary>
    /// The only string among the attributed optional members. Unless set, it stays null.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string DbePdfFilePath
    {
        get { return this.dbePdfFilePath; }
        set { this.dbePdfFilePath = value; }
    }

    [DataMember(IsRequired = false)]
    public int? UploadLogID
    {
        get { return this.uploadLogID; }
        set { this.uploadLogID = value; }
    }

    [DataMember(IsRequired = false)]
    public int? SelectedPackageID
    {
        get { return this.selectedPackageID; }
        set { this.selectedPackageID = value; }
    }
}
