/*
 * Declares the data shapes and service contracts shared across the plugin: enums, field-only
 * classes for the user-service and plugin RPC layers, and interfaces for box, clash, comment and
 * view operations. None of the classes has methods. Each value comes from a field initializer or
 * the type default until a caller or deserializer assigns it. Most user-service response classes
 * pair a payload with Message and Result, so the outcome travels beside the data. Several enums
 * have no member with value 0, so a field of that type set with default(...) holds an unnamed
 * value until it is assigned.
 */
using System; // Common base & primitive types
using System.Collections.Generic; // For generic collections (List, Dictionary, etc.)
using System.Runtime.Serialization;

namespace Calbedex.Shared.Util
{
    /// <summary>
    /// Declared without a modifier, so it is internal to its assembly. It has no member with value
    /// 0, so default(OtpAlgorithm) matches no name, and the jump from 3 to 10 leaves 4 through 9
    /// unnamed.
    /// </summary>
    enum OtpAlgorithm
    {
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 3,
        MD5 = 10
    }
}

namespace NordeBex.ClientLib.UserService
{
    /// <summary>
    /// Declaration order does not set the values: MFA is written last but is 1, so ordering by
    /// value puts it between None (0) and Password (2).
    /// </summary>
    public enum AuthenticationMethodReferenceEnum
    {
        None = 0,
        Password = 2,
        EmailOneTimePassword = 3,
        TimebasedOneTimePassword = 4,
        AzureADMFA = 5,
        MFA = 1
    }

    /// <summary>
    /// No member has value 0, so an unassigned field of this type holds an unnamed value rather
    /// than Code.
    /// </summary>
    public enum ExternalLoginUtilLoginResponseTypeEnum
    {
        Code = 1,
        Poll = 2,
        Token = 3
    }

    /// <summary>
    /// Element type of ClientConfiguration.SupportedLoginModes and LoginOptions.Modes. Its names
    /// overlap UserAuthenticationInputTypeEnum but its values do not: EmailOnetimePassword is 4
    /// here and 2 there, so converting by cast maps to a different member and only converting by
    /// name keeps the meaning.
    /// </summary>
    public enum LoginOptionsLoginModeEnum
    {
        Password = 1,
        External = 2,
        TimebasedOnetimePassword = 3,
        EmailOnetimePassword = 4
    }

    public enum PermissionEnum
    {
        AdminRead = 1,
        AdminWrite = 2
    }

    public enum RegionEnum
    {
        Unknown = 0,
        EU = 1,
        US = 2
    }

    /// <summary>
    /// Used as Result by RemoteResponse and by each Response class that carries a Message. Success
    /// is 0, so it is also the value of default(...).
    /// </summary>
    public enum RemoteResponseExecutionResultEnum
    {
        Success = 0,
        UnknownUser = 1,
        WrongPassword = 2,
        Collision = 3,
        NotValidated = 4,
        TokenFail = 5,
        Fail = 6,
        ServerError = 7,
        AliasCollision = 8,
        IllegalOperation = 9,
        IllegalForRealm = 10
    }

    /// <summary>
    /// Values are 1, 2 and 4, with no 0 and no 3. UserAuthenticationInput.CodeType starts at
    /// default, i.e. 0, which names no member until it is set.
    /// </summary>
    public enum UserAuthenticationInputTypeEnum
    {
        HashedPassword = 1,
        EmailOnetimePassword = 2,
        TimebasedOneTimePassword = 4
    }

    /// <summary>
    /// Bearer is listed first but Login keeps value 1. UserIdentity.ValueType starts at 0, which
    /// matches none of the three members.
    /// </summary>
    public enum UserIdentityTypeEnum
    {
        Bearer = 2,
        Login = 1,
        LegacyAuth = 3
    }

    /// <summary>
    /// Element type of ResponseAuthenticationPolicies.Policies. An unfilled instance has a null
    /// DomainName, a RealmID of 0 and ForceExternalLogin false.
    /// </summary>
    public class AuthenticationPolicy
    {
        public string DomainName = null;
        public bool ForceExternalLogin = false;
        public int RealmID = 0;
    }

    /// <summary>
    /// Payload of ResponseAuthorizeBegin.Value. EotpBegin and Handle both start null and stay null
    /// unless the producer fills them.
    /// </summary>
    public class AuthorizeBegin
    {
        public EmailOnetimePasscodeBegin EotpBegin = null;
        public string Handle = null;
    }

    public class ClientConfiguration
    {
        /// <summary>
        /// Starts as null rather than an empty list, so code that enumerates it has to handle null
        /// first; the same holds for every List field in these classes.
        /// </summary>
        public List<LoginOptionsLoginModeEnum> SupportedLoginModes = null;
    }

    public class EmailOnetimePasscodeBegin
    {
        public string CodeIdentifier = null;
        public string CodeId = null;
        public string Recipient = null;
    }

    public class ExternalLoginRedirect
    {
        public string ExternalLoginRedirectUrl = null;
        public string TemporarySessionToken = null;
    }

    public class LoginOptions
    {
        public List<LoginOptionsLoginModeEnum> Modes = null;
        public string ExternalLoginButtonText = null;
    }

    /// <summary>
    /// Referenced by ResponseLoginAuthentication.MetaData and UserSessionClaims.Meta, so both login
    /// and session claims carry the same permission shape.
    /// </summary>
    public class Metadata
    {
        public ViewUser SuperAdminUser = null;
        /// <summary>
        /// IsRequired = false lets a serializer that honours DataMember accept data without
        /// GrantedPermissions, leaving the field null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PermissionEnum> GrantedPermissions = null;
    }

    /// <summary>
    /// Outcome-only envelope: it has Message and Result but no payload field.
    /// </summary>
    public class RemoteResponse
    {
        public string Message = null;
        /// <summary>
        /// default(RemoteResponseExecutionResultEnum) is 0, which is Success, so a new instance
        /// reports success until Result is assigned. Every Result field below starts the same way.
        /// </summary>
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseAuth
    {
        public string Auth = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseAuthenticationPolicies
    {
        public List<AuthenticationPolicy> Policies = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseAuthorizeBegin
    {
        public AuthorizeBegin Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseBoolean
    {
        public bool Value = false;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseCompany
    {
        public List<string> CompanyNames = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseElevatedUser
    {
        public ViewElevatedUser User = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseElevatedUsers
    {
        public List<ViewElevatedUser> Users = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    /// <summary>
    /// Holds two independent flags. ExternalLoginAllowed and ForceExternalLogin are separate bools,
    /// so any combination of the two can arrive.
    /// </summary>
    public class ResponseExternalLogin
    {
        public bool ExternalLoginAllowed = false;
        public bool ForceExternalLogin = false;
        public string LoginButtonText = null;
        /// <summary>
        /// The only field in this file whose name starts lower-case. A name-based serializer keys
        /// on the exact spelling, so renaming it changes the data it maps.
        /// </summary>
        public string redirectUrl = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseExternalLoginRedirect
    {
        public ExternalLoginRedirect Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseInvite
    {
        public string InviteURL = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseLoginAuthentication
    {
        public ViewUser User = null;
        public Metadata MetaData = null;
        public string Auth = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseLoginOptions
    {
        public LoginOptions Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseRealmConfig
    {
        public ResponseRealmConfigRealmConfig SSOConfiguration = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    /// <summary>
    /// Nested payload of ResponseRealmConfig.SSOConfiguration. Unlike the Response classes it has
    /// no Message or Result. ValidatedDomains and LockedDomains start null.
    /// </summary>
    public class ResponseRealmConfigRealmConfig
    {
        public int RealmID = 0;
        public string RealmDesription = null;
        /// <summary>
        /// Plain int rather than an enum, so no value is named in this file and 0 is the unset
        /// state.
        /// </summary>
        public int ValidatorType = 0;
        public string ValidationCertURL = null;
        public bool LockedUser = false;
        public bool UpdateUserFromToken = false;
        public string ExternalLoginUrl = null;
        public string ExternalLoginButtonText = null;
        public string ExternalLoginGreeting = null;
        public string ExternalLoginHelperText = null;
        public string ExternalLoginHelperLink = null;
        public List<string> ValidatedDomains = null;
        public List<string> LockedDomains = null;
        public bool ForceExternalLogin = false;
    }

    /// <summary>
    /// NotValidated here is a bool separate from Result, which also has a NotValidated member (4).
    /// The two are assigned independently, so one can be set without the other.
    /// </summary>
    public class ResponseSalt
    {
        public int ProtocolVersion = 0;
        public int HashCount = 0;
        public string Salt = null;
        public bool NotValidated = false;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseSessionClaims
    {
        /// <summary>
        /// Carries the same UserSessionClaims type that UserSession.Claims holds, here without the
        /// token and resource.
        /// </summary>
        public UserSessionClaims Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseString
    {
        public string Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseUser
    {
        public ViewUser User = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseUserSession
    {
        /// <summary>
        /// Wraps a full UserSession: claims together with Resource and AccessToken.
        /// </summary>
        public UserSession Value = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class ResponseUsers
    {
        public List<ViewUser> Users = null;
        public string Message = null;
        public RemoteResponseExecutionResultEnum Result = default(RemoteResponseExecutionResultEnum);
    }

    public class UserAuthenticationInput
    {
        public UserAuthenticationInputTypeEnum CodeType = default(UserAuthenticationInputTypeEnum);
        public string Code = null;
    }

    public class UserIdentity
    {
        public UserIdentityTypeEnum ValueType = default(UserIdentityTypeEnum);
        public string Value = null;
    }

    public class UserSession
    {
        public UserSessionClaims Claims = null;
        public string Resource = null;
        public string AccessToken = null;
    }

    public class UserSessionClaims
    {
        /// <summary>
        /// Starts null, so a missing method list is distinct from an empty one. The elements use
        /// AuthenticationMethodReferenceEnum, where MFA is 1.
        /// </summary>
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods = null;
        public ViewUser User = null;
        public Metadata Meta = null;
        /// <summary>
        /// Nullable, so null means no bound was supplied. That differs from the non-nullable dates
        /// in ViewUser, which default to DateTime.MinValue.
        /// </summary>
        public DateTime? ValidFrom = null;
        public DateTime? ValidTo = null;
    }

    /// <summary>
    /// Repeats every ViewUser field and adds AdminAccess and ActorLogin, but does not derive from
    /// ViewUser. Converting between the two means copying each field.
    /// </summary>
    public class ViewElevatedUser
    {
        public bool AdminAccess = false;
        public bool ActorLogin = false;
        public int ID = 0;
        public int RealmID = 0;
        public string Guid = null;
        public string EMail = null;
        public string Login = null;
        /// <summary>
        /// default(DateTime) is DateTime.MinValue, which an unfilled record carries in both Created
        /// and Changed.
        /// </summary>
        public DateTime Created = default(DateTime);
        public DateTime Changed = default(DateTime);
        public string FirstName = null;
        public string LastName = null;
        public string Phone = null;
        public string Company = null;
        public string Language = null;
        public bool Newsletter = false;
        public string SSORights = null;
        public bool IsValidated = false;
        public bool IsActive = false;
        public bool IsDeleted = false;
        /// <summary>
        /// Optional under DataMember, so input without EnableEotp leaves it false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }

    public class ViewUser
    {
        /// <summary>
        /// ID and RealmID default to 0 and all strings to null, so an empty instance differs from a
        /// filled one only by these defaults.
        /// </summary>
        public int ID = 0;
        public int RealmID = 0;
        public string Guid = null;
        public string EMail = null;
        public string Login = null;
        public DateTime Created = default(DateTime);
        public DateTime Changed = default(DateTime);
        public string FirstName = null;
        public string LastName = null;
        public string Phone = null;
        public string Company = null;
        public string Language = null;
        public bool Newsletter = false;
        public string SSORights = null;
        public bool IsValidated = false;
        public bool IsActive = false;
        public bool IsDeleted = false;
        /// <summary>
        /// As in ViewElevatedUser, EnableEotp is the only member marked not required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }
}

namespace TalbeZa.SharedClientServices
{
    /// <summary>
    /// ComVisible(false) hides the class from COM clients even when the assembly is COM-visible.
    /// The fields have no initializers, so both strings start null.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class Language
    {
        public string LanguageKey;
        public string LanguageValue;
    }
}

namespace TalbeZa.SharedCommands
{
    /// <summary>
    /// Hidden from COM like Language. ID starts at 0, the bools at false and the strings at null.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class WebViewProject
    {
        public string Name;
        public bool HasFreeBIM;
        public bool IsFavorited;
        public int ID;
        public string PhotoURL;
    }
}

namespace PluginCore.Interfaces
{
    /// <summary>
    /// The only public interface in this namespace; the others have no access modifier and are
    /// therefore internal.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface IBoxService
    {
        /// <summary>
        /// buildingModelID is nullable while buildingBaseID is not, so a call may pass null for the
        /// model but must give a base. GetFiles returns the same PririLorFile list type that
        /// ValidateFiles3 accepts.
        /// </summary>
        global::System.Collections.Generic.List<PluginCore.RPC.PririLorFile> GetFiles(global::System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> drawingExtenalAndName, global::System.Boolean include3DFile, global::System.String modelName, global::System.Nullable<global::System.Int32> buildingModelID, global::System.Int32 buildingBaseID);
        PluginCore.RPC.ValidationResult ValidateFiles3(global::System.Collections.Generic.List<PluginCore.RPC.PririLorFile> files, global::System.Collections.Generic.List<global::System.String> deletedDrawingExternalIDs, global::System.Int32 buildingBaseID, global::System.Boolean skipWarnings);
    }

    /// <summary>
    /// GetClashTestMetaData and GetBatchClashResult both key on a clashID string.
    /// GetBatchClashResult takes the result range as a startIndex and an endIndex.
    /// </summary>
    interface IClashCommand
    {
        global::System.Collections.Generic.List<PluginCore.RPC.Models.ClashTests> GetClashTests();
        void SelectClashTest();
        PluginCore.RPC.Models.ClashModels.ClashTestModel GetClashTestMetaData(global::System.String clashID);
        global::System.Collections.Generic.List<PluginCore.RPC.Models.ClashModels.ClashResultModel> GetBatchClashResult(global::System.String clashID, global::System.Int32 startIndex, global::System.Int32 endIndex);
    }

    interface ICommentService
    {
        void BoxCommentShow(global::System.Int32 commentId);
        void BoxCommentAdd();
        void NotifyParentRefreshOnClose();
    }

    interface ICommentsCommand
    {
        void SelectFile(global::System.String drawingId);
        void SelectModel(PluginCore.RPC.BoxCommentLocationModel model);
        PluginCore.RPC.BoxCommentLocationModel GetModel();
        /// <summary>
        /// The Obsolete attribute has no error flag, so callers of GetScreenShot still build and
        /// only receive a warning.
        /// </summary>
        [global::System.Obsolete("This method is replaced by the full implementation of GetModel()")]
        global::System.String GetScreenShot();
        global::System.Boolean CanCreate();
    }

    interface IModelValidationCommands
    {
        void Clash(global::System.String request);
    }

    /// <summary>
    /// Generic over both the view and identifier types. UpdateView's ExportRequest and
    /// SetSelection's collection share TIdentifier, and the global:: prefix resolves ExportRequest
    /// from the global namespace.
    /// </summary>
    interface IViewManager<TView, TIdentifier>
    {
        TView GetView();
        void UpdateView(TView view, global::ExportRequest<TIdentifier> args);
        void SetSelection(global::System.Collections.Generic.ICollection<TIdentifier> args);
        void SetOrientation(TView view);
    }
}

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum ApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CalbedexFM = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        PureBIM = 666
    }

    /// <summary>
    /// No member has value 0, so an unassigned field of this type holds an unnamed value.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum AssetTypeEnum
    {
        Document = 1,
        Drawing = 2,
        Model = 3,
        Building = 4,
        Area = 5
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum BoxCommentResponsibleEnum
    {
        Global = 0,
        Request = 1,
        CommunicationChannel = 2,
        ReviewPackage = 3
    }

    /// <summary>
    /// No 0 and no 11, so casting either value yields a result that falls outside every named case
    /// in a switch over these members.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum BuildMarkupShapeTypeEnum
    {
        Cloud = 1,
        Rectangle = 2,
        Circle = 3,
        Triangle = 4,
        Line = 5,
        Arrow = 6,
        TwoHeadedArrow = 7,
        Pen = 8,
        Highlight = 9,
        Text = 10,
        LineMeasurement = 12,
        Stamp = 13,
        Polygon = 14
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum BuildingStatusEnum
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADModulesEnum
    {
        Comments = 1,
        Upload = 2,
        ClashDetection = 3,
        ModelSelection = 4,
        ModelValidation = 5
    }

    /// <summary>
    /// Same names and values as CADServiceCommandsCADProgramEnum, so a cast through int maps each
    /// name to itself, e.g. Navisworks 3 to Navisworks 3.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CameraProjectionTypeEnum
    {
        None = 0,
        Perspective = 1,
        Orthographic = 2
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CaptureElementTypeEnum
    {
        Invalid = 0,
        Pointcloud = 1,
        Image360 = 2,
        Image2D = 3
    }

    /// <summary>
    /// Value 3 is skipped, so a cast from 3 matches no status.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CommentGroupFlowStatusTypeEnum
    {
        Undefined = 0,
        New = 1,
        HasBeenActioned = 2,
        ShallBeActioned = 4,
        Closed_Approved = 5,
        Closed_Rejected = 6,
        NotActioned = 7,
        Active = 8,
        Closed = 9
    }

    /// <summary>
    /// The member names are lower-case, so ToString gives "open" or "closed", and Enum.Parse
    /// without ignoreCase accepts only that spelling. open is 0 and so is the default.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CommentStatusTypeEnum
    {
        open = 0,
        closed = 1
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CommentTypeUsageEnum
    {
        Undefined = 0,
        Normal = 1,
        Checklist = 2,
        BoxReview = 3,
        BoxApproval = 4,
        Handover = 5,
        SafetyObservation = 6,
        SafetyIssue = 7,
        SoldUnitObservation = 8,
        BoxReviewBCF = 9,
        GlobalFlowReview = 10,
        DailyLog = 11,
        SafetyGoodPractice = 12,
        BoxFile = 13
    }

    /// <summary>
    /// Values are not contiguous: 5 is absent, and the gaps between 18 and 50 and between 55 and 97
    /// contain no names.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CalbedexFmModuleEnum
    {
        Unknown = 0,
        BuildingArchive = 1,
        SpaceManagement = 2,
        LeaseManagement = 3,
        Documentation = 4,
        BuildingInspection = 6,
        UserAdministration = 7,
        BuildingParts = 8,
        PreventiveMaintenance = 9,
        Energy = 10,
        EvacuationPlan = 11,
        HelpDesk = 12,
        Economy = 13,
        CompanyAdministration = 14,
        Projects = 15,
        Dashboard = 16,
        InventoryManagement = 17,
        Location = 18,
        BIMDocumentationStd = 50,
        BIMDocumentationPro = 51,
        OaMStd = 52,
        OaMPro = 53,
        HelpDeskStd = 54,
        HelpDeskPro = 55,
        AwsAdministration = 97,
        Settings = 98,
        System = 99
    }

    /// <summary>
    /// Drawing is 0 and therefore the default, and the values jump to 20 and 30 for the later
    /// groups.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum DrawingTypeEnum
    {
        Drawing = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        EngineeringPlan = 3,
        AreaPlan = 4,
        Elevation = 5,
        Section = 20,
        Detail = 21,
        Sheet = 30
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum LevelUserTypeEnum
    {
        Invalid = 0,
        Unknown = 1,
        Normal = 2,
        InsertedStorey = 3,
        TopStorey = 4,
        Mezzanin = 5,
        CrawlSpace = 6,
        Parterre = 7
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum LocationImageTypeEnum
    {
        Location3D = 0,
        Location2DNear = 1,
        Location2DOverview = 2
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// SoldUnitId, IsInvitation and IsOwnerPortalUser are marked not required, so input lacking
        /// them leaves null or false. The other fields carry no such mark.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public int SiteUserId;
        public bool Blocked;
        public bool HasFreeBim;
        public bool UserIsFreeBimAdmin;
        public bool MFARequired;
        [DataMember(IsRequired = false)]
        public bool IsInvitation;
        [DataMember(IsRequired = false)]
        public bool IsOwnerPortalUser;
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public global::System.DateTime LastUseDate;
        public string Link;
    }
}
