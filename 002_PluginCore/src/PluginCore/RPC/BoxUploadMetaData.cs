/*
 * Carries the metadata sent with an upload as settable properties over private fields, hidden from
 * COM by ComVisible(false). Every identifier is a nullable int, so each can be left unset
 * independently of the others.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using PluginCore;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BoxUploadMetaData
  {
    private string m_Filename;
    public string Filename { get { return m_Filename; } set { m_Filename = value; } }
    private int? m_MasterID;
    public int? MasterID { get { return m_MasterID; } set { m_MasterID = value; } }
    private int? m_AreaFileID;
    /// <summary>
    /// DataMember(IsRequired = false) declares this member optional, so a payload may leave it out;
    /// the same attribute marks the later optional members.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int? AreaFileID { get { return m_AreaFileID; } set { m_AreaFileID = value; } }
    private int? m_FolderID;
    public int? FolderID { get { return m_FolderID; } set { m_FolderID = value; } }
    /// <summary>
    /// Left null until assigned, since nothing here creates the list.
    /// </summary>
    private List<KeyValueIntString> m_Properties;
    public List<KeyValueIntString> Properties { get { return m_Properties; } set { m_Properties = value; } }
    private int? m_StatusCodeID;
    [DataMember(IsRequired = false)]
    public int? StatusCodeID { get { return m_StatusCodeID; } set { m_StatusCodeID = value; } }
    private string m_DbePdfFilePath;
    [DataMember(IsRequired = false)]
    public string DbePdfFilePath { get { return m_DbePdfFilePath; } set { m_DbePdfFilePath = value; } }
    private int? m_UploadLogID;
    [DataMember(IsRequired = false)]
    public int? UploadLogID { get { return m_UploadLogID; } set { m_UploadLogID = value; } }
    private int? m_SelectedPackageID;
    [DataMember(IsRequired = false)]
    public int? SelectedPackageID { get { return m_SelectedPackageID; } set { m_SelectedPackageID = value; } }
  }
}
