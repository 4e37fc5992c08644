using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
namespace NordeBex.ClientLib.UserService
{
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
    /// Values start at 1; 0 means no login mode was given.
    /// </summary>
    public enum LoginOptionsLoginModeEnum
    {
        Password = 1,
        External = 2,
        TimebasedOnetimePassword = 3,
        EmailOnetimePassword = 4
    }

    public enum AuthenticationMethodReferenceEnum
    {
        None = 0,
        MFA = 1,
        Password = 2,
        EmailOneTimePassword = 3,
        TimebasedOneTimePassword = 4,
        AzureADMFA = 5
    }

    public enum RegionEnum
    {
        Unknown = 0,
        EU = 1,
        US = 2
    }

    public class UserSessionClaims
    {
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods = null;

        public ViewUser User = null;

        public Metadata Meta = null;

        public DateTime? ValidFrom = null;

        public DateTime? ValidTo = null;
    }

    public class UserSession
    {

        public UserSessionClaims Claims = null;

        public string? Resource = null;

        public string? AccessToken = null;
    }

    public class ViewUser
    {
        public int ID = 0;

        public int RealmID = 0;

        public string? Guid = null;

        public string? EMail = null;

        public string? Login = null;

        public DateTime Created = default(DateTime);

        public DateTime Changed = default(DateTime);

        public string? FirstName = null;

        public string? LastName = null;

        public string? Phone = null;

        public string? Company = null;

        public string? Language = null;

        public bool Newsletter = false;

        public string? SSORights = null;

        public bool IsValidated = false;

        public bool IsActive = false;

        public bool IsDeleted = false;

        /// <summary>
        /// IsRequired false lets a payload without this member deserialize, leaving the flag false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }

    public class ResponseLoginAuthentication
    {
        public ViewUser User = null;

        public Metadata MetaData = null;

        public string? Auth = null;

        public string? Message = null;

        /// <summary>
        /// Result starts as Success, so a response built in code reports success until Result is
        /// set explicitly.
        /// </summary>
        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    /// <summary>
    /// HashCount and Salt arrive together with ProtocolVersion, so the client must use exactly
    /// these values when hashing the password; a mismatch against the server's values makes the
    /// login fail.
    /// </summary>
    public class ResponseSalt
    {
        public int ProtocolVersion = 0;

        public int HashCount = 0;

        public string? Salt = null;

        public bool NotValidated = false;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseRealmConfig
    {
        public ResponseRealmConfigRealmConfig? SSOConfiguration = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseRealmConfigRealmConfig
    {
        public int RealmID = 0;

        public string? RealmDesription = null;

        public int ValidatorType = 0;

        public string? ValidationCertURL = null;

        public bool LockedUser = false;

        public bool UpdateUserFromToken = false;

        public string? ExternalLoginUrl = null;

        public string? ExternalLoginButtonText = null;

        public string? ExternalLoginGreeting = null;

        public string? ExternalLoginHelperText = null;

        public string? ExternalLoginHelperLink = null;

        public List<string?>? ValidatedDomains = null;

        public List<string?>? LockedDomains = null;

        public bool ForceExternalLogin = false;
    }

    public class ResponseUser
    {
        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;

        public ViewUser User = null;
    }

    public class ViewElevatedUser
    {
        public bool AdminAccess = false;

        public bool ActorLogin = false;

        public int ID = 0;

        public int RealmID = 0;

        public string? Guid = null;

        public string? EMail = null;

        public string? Login = null;

        public DateTime Created = default(DateTime);

        public DateTime Changed = default(DateTime);

        public string? FirstName = null;

        public string? LastName = null;

        public string? Phone = null;

        public string? Company = null;

        public string? Language = null;

        public bool Newsletter = false;

        public string? SSORights = null;

        public bool IsValidated = false;

        public bool IsActive = false;

        public bool IsDeleted = false;

        /// <summary>
        /// Optional member: a payload without it deserializes with the flag false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp = false;
    }

    public class ResponseElevatedUser
    {
        public ViewElevatedUser? User = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseElevatedUsers
    {
        public List<ViewElevatedUser?>? Users = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public enum PermissionEnum
    {
        AdminRead = 1,
        AdminWrite = 2
    }

    public class Metadata
    {
        public ViewUser SuperAdminUser = null;

        /// <summary>
        /// Optional member: when the payload omits it the list stays null rather than empty, so
        /// callers must handle null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PermissionEnum>? GrantedPermissions = null;
    }

    public class UserIdentity
    {
        public UserIdentityTypeEnum ValueType = UserIdentityTypeEnum.Login;

        public string? Value = null;
    }
    /// <summary>
    /// Values are explicit, so declaration order does not matter: LegacyAuth stays 3 and Bearer
    /// stays 2 even though they are listed out of order.
    /// </summary>
    public enum UserIdentityTypeEnum
    {
        Login = 1,
        LegacyAuth = 3,
        Bearer = 2
    }
    /// <summary>
    /// Explicit values leave 3 unassigned; TimebasedOneTimePassword is 4, not 3.
    /// </summary>
    public enum UserAuthenticationInputTypeEnum
    {
        HashedPassword = 1,
        EmailOnetimePassword = 2,
        TimebasedOneTimePassword = 4
    }
    public class UserAuthenticationInput
    {
        public UserAuthenticationInputTypeEnum CodeType = UserAuthenticationInputTypeEnum.HashedPassword;

        public string? Code = null;
    }

    public class ResponseBoolean
    {
        public bool Value = false;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseInvite
    {
        public string? InviteURL = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseSessionClaims
    {
        public UserSessionClaims Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseUserSession
    {
        public UserSession Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    /// <summary>
    /// Base shape of the service replies: Result carries the outcome and Message the text, and the
    /// payload fields of the other response types are meaningful only when Result is Success.
    /// </summary>
    public class RemoteResponse
    {
        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseAuth
    {
        public string? Auth = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseUsers
    {
        public List<ViewUser?>? Users = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseString
    {
        public string? Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ClientConfiguration
    {
        public List<LoginOptionsLoginModeEnum>? SupportedLoginModes = null;
    }

    public class LoginOptions
    {
        public List<LoginOptionsLoginModeEnum>? Modes = null;

        public string? ExternalLoginButtonText = null;
    }

    public class ResponseLoginOptions
    {
        public LoginOptions Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseCompany
    {
        public List<string?>? CompanyNames = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    /// <summary>
    /// Values start at 1; a default of 0 is not a defined response type.
    /// </summary>
    public enum ExternalLoginUtilLoginResponseTypeEnum
    {
        Code = 1,
        Poll = 2,
        Token = 3
    }

    public class ExternalLoginRedirect
    {
        public string? ExternalLoginRedirectUrl = null;

        public string? TemporarySessionToken = null;
    }

    public class ResponseExternalLoginRedirect
    {
        public ExternalLoginRedirect Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class ResponseExternalLogin
    {
        public bool ExternalLoginAllowed = false;

        public bool ForceExternalLogin = false;

        public string? LoginButtonText = null;

        public string? redirectUrl = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class AuthenticationPolicy
    {
        public string? DomainName = null;

        public bool ForceExternalLogin = false;

        public int RealmID = 0;
    }

    public class ResponseAuthenticationPolicies
    {
        public List<AuthenticationPolicy?>? Policies = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }

    public class AuthorizeBegin
    {
        public string? Handle = null;

        public EmailOnetimePasscodeBegin? EotpBegin = null;
    }

    public class EmailOnetimePasscodeBegin
    {
        public string? CodeIdentifier = null;

        public string? CodeId = null;

        public string? Recipient = null;
    }

    public class ResponseAuthorizeBegin
    {
        public AuthorizeBegin Value = null;

        public string? Message = null;

        public RemoteResponseExecutionResultEnum Result = RemoteResponseExecutionResultEnum.Success;
    }
}
