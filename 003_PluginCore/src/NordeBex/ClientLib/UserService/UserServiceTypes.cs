using System; // Common base & primitive types
using System.Collections.Generic; // For generic collections (List, Dictionary, etc.)
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService
{
    /// <summary>
    /// Values are fixed wire numbers, not declaration order: MFA is 1 though listed last, and 1
    /// would be lost if members were renumbered by position.
    /// </summary>
    public enum AuthenticationMethodReferenceEnum
    {
        None = 0,
        Password = 2,
        EmailOneTimePassword = 3,
        TimebasedOneTimePassword = 4,
        AzureADMFA = 5,
        /// <summary>
        /// Kept at 1 although declared after AzureADMFA; reordering the list must not change this
        /// value.
        /// </summary>
        MFA = 1
    }

    /// <summary>
    /// Explicit values start at 1, so a zero received or left as default matches no named member.
    /// </summary>
    public enum ExternalLoginUtilLoginResponseTypeEnum
    {
        Code = 1,
        Poll = 2,
        Token = 3
    }

    /// <summary>
    /// No member has value 0, so a default-initialised field of this type holds an unnamed value
    /// rather than Password.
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
    /// Success is 0, so every response class that initialises Result with default reports Success
    /// until the value is set; callers cannot tell an unset result from a real success by this
    /// field alone.
    /// </summary>
    public enum RemoteResponseExecutionResultEnum
    {
        /// <summary>
        /// Keep this at 0; the response classes depend on
        /// default(RemoteResponseExecutionResultEnum) being this member.
        /// </summary>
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
    /// Values 1, 2 and 4 look like bit positions, but the type has no Flags attribute and there is
    /// no member 3, so combined values carry no named meaning here.
    /// </summary>
    public enum UserAuthenticationInputTypeEnum
    {
        HashedPassword = 1,
        EmailOnetimePassword = 2,
        TimebasedOneTimePassword = 4
    }

    /// <summary>
    /// Members are declared out of numeric order; the numbers, not the order, are what get
    /// transmitted.
    /// </summary>
    public enum UserIdentityTypeEnum
    {
        Bearer = 2,
        Login = 1,
        LegacyAuth = 3
    }

    public class AuthenticationPolicy
    {
        public string DomainName = null;
        public bool ForceExternalLogin = false;
        public int RealmID = 0;
    }

    public class AuthorizeBegin
    {
        public EmailOnetimePasscodeBegin EotpBegin = null;
        public string Handle = null;
    }

    public class ClientConfiguration
    {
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
    /// Fields marked DataMember with IsRequired false may be absent from incoming data, so
    /// GrantedPermissions can stay null after deserialisation and must be null-checked.
    /// </summary>
    public class Metadata
    {
        public ViewUser SuperAdminUser = null;
        [DataMember(IsRequired = false)]
        public List<PermissionEnum> GrantedPermissions = null;
    }

    /// <summary>
    /// Most Response classes repeat Message and Result beside their own payload; the payload stays
    /// null unless the call fills it, so check Result before reading it.
    /// </summary>
    public class RemoteResponse
    {
        public string Message = null;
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
    /// The lower-case redirectUrl is kept as is, since the field name may be its key in serialised
    /// data.
    /// </summary>
    public class ResponseExternalLogin
    {
        public bool ExternalLoginAllowed = false;
        public bool ForceExternalLogin = false;
        public string LoginButtonText = null;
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
    /// The misspelled RealmDesription is kept as is, because renaming a public field changes its
    /// serialised name.
    /// </summary>
    public class ResponseRealmConfigRealmConfig
    {
        public int RealmID = 0;
        public string RealmDesription = null;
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
    /// ProtocolVersion, HashCount and Salt stay 0 or null until the response fills them.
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

    /// <summary>
    /// Both validity bounds are nullable; null means the bound was not supplied, so it must not be
    /// compared as a date.
    /// </summary>
    public class UserSessionClaims
    {
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods = null;
        public ViewUser User = null;
        public Metadata Meta = null;
        public DateTime? ValidFrom = null;
        public DateTime? ValidTo = null;
    }

    /// <summary>
    /// Same fields as ViewUser plus AdminAccess and ActorLogin; keep the shared fields matching,
    /// since the types do not inherit from one another.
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
        /// Optional on the wire, so older payloads without this member leave it false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }

    public class ViewUser
    {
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
        /// Optional on the wire; if the member is missing, EnableEotp stays false rather than
        /// failing deserialisation.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }
}
