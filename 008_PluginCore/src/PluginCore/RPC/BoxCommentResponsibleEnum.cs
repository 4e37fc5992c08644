using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PluginCore.RPC
{
	/// <summary>
	/// Numbers are explicit because the values are sent to the server.
	/// </summary>
	[ComVisibleAttribute(false)]
	public enum BoxCommentResponsibleEnum
  {
    /// <summary>
    /// GLOBAL
    /// </summary>
    Global = 0,
    /// <summary>
    /// "REQUEST"
    /// </summary>
    Request = 1,
    /// <summary>
    /// "COMMUNICATIONCHANNEL"
    /// </summary>
    CommunicationChannel = 2,
    /// <summary>
    /// "REVIEWPACKAGE"
    /// </summary>
    ReviewPackage = 3
  }
}
