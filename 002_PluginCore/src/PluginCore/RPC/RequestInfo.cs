using System;
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RequestInfo
    {
        public string Authentication;

        /// <summary>
        /// Says which service module the request targets.
        /// </summary>
        public CalbedexFmModuleEnum Module;

        public string ClientSoftwareName;

        public string ClientSoftwareVersion;

        /// <summary>
        /// Optional members may be absent from the payload; they then keep the type default (false,
        /// 0 or null).
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool EnabledImpersonatorChanges;

        /// <summary>
        /// An absent ViewID reads as 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public Int32 ViewID;

        /// <summary>
        /// ISO639-2 (alpha-3) or ISO639-1 (alpha-2) language code.
        /// </summary>
        public string ClientLanguageCode;

        /// <summary>
        /// Logged session number from HelpDesk 
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string HelpDeskSessionId;

        /// <summary>
        /// Email of user in HelpDesk 
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string HelpDeskEmail;
        
        /// <summary>
        /// Optional display form of the version, sent next to ClientSoftwareVersion.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ClientSoftwareDisplayVersion;

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string MobilePlatform;

        /// <summary>
        /// Parsed version numbers, if possible.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public PluginCore.RPC.VersionParser ClientVersion;

        /// <summary>
        /// Is the client Calbedex FM app that will be deprecated.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ClientIsFmApp;

        /// <summary>
        /// Is the client HelpDesk app that will be deprecated.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ClientIsHelpDeskApp;

        /// <summary>
        /// API URL.
        /// </summary>
        public String Url;

        /// <summary>
        /// ID of organization.
        /// </summary>
        public String CustomerId;

        /// <summary>
        /// Full input method name of the request. Include the input parameters as well.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public String FullRequestMethodName;

        /// <summary>
        /// Request method name without the input parameters.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public String ShortRequestMethodName;
    }
}
