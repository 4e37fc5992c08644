/*
 * Defines data contracts for a user-service client: enums for login modes, authentication inputs,
 * permissions and result codes, plus classes carrying users, sessions, realm settings and login
 * options. The response wrappers pair their payload with a Message string and a
 * RemoteResponseExecutionResultEnum Result but share no base class, so result handling is written
 * per type. Several enums number the same concepts differently, so their values must not be cast
 * from one enum to another.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService
{
    /// <summary>
    /// TimebasedOneTimePassword is 4 here, 3 in LoginOptionsLoginModeEnum and 4 in
    /// UserAuthenticationInputTypeEnum, while Password is 2 here and 1 in
    /// LoginOptionsLoginModeEnum.
    /// </summary>
    public enum AuthenticationMethodReferenceEnum
    {
        None = 0,
        MFA = 1,
        Password = 2,
        EmailOneTimePassword = 3,
        TimebasedOneTimePassword = 4,
        AzureADMFA = 5,
    }

    /// <summary>
    /// ForceExternalLogin also appears on ResponseExternalLogin and on the realm configuration
    /// record; the three are independent fields with nothing linking them.
    /// </summary>
    public class AuthenticationPolicy
    {
        public string DomainName;
        public bool ForceExternalLogin;
        public int RealmID;
    }

    public class AuthorizeBegin
    {
        public string Handle;
        public EmailOnetimePasscodeBegin EotpBegin;
    }

    public class ClientConfiguration
    {
        /// <summary>
        /// Uses the same LoginOptionsLoginModeEnum codes as LoginOptions.Modes, so both lists
        /// describe modes with one set of values.
        /// </summary>
        public List<LoginOptionsLoginModeEnum> SupportedLoginModes;
    }

    public class EmailOnetimePasscodeBegin
    {
        public string CodeIdentifier;
        public string CodeId;
        public string Recipient;
    }

    public class ExternalLoginRedirect
    {
        public string ExternalLoginRedirectUrl;
        public string TemporarySessionToken;
    }

    /// <summary>
    /// Has no zero member, so a field of this type left unset holds 0, which matches none of Code,
    /// Poll or Token.
    /// </summary>
    public enum ExternalLoginUtilLoginResponseTypeEnum
    {
        Code = 1,
        Poll = 2,
        Token = 3,
    }

    public class LoginOptions
    {
        public List<LoginOptionsLoginModeEnum> Modes;
        public string ExternalLoginButtonText;
    }

    public enum LoginOptionsLoginModeEnum
    {
        Password = 1,
        External = 2,
        TimebasedOnetimePassword = 3,
        EmailOnetimePassword = 4,
    }

    public class Metadata
    {
        public ViewUser SuperAdminUser;
        /// <summary>
        /// IsRequired = false marks the list optional; a payload without it leaves the field at its
        /// default, null, so readers must check for null before iterating.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PermissionEnum> GrantedPermissions;
    }

    public enum PermissionEnum
    {
        AdminRead = 1,
        AdminWrite = 2,
    }

    /// <summary>
    /// Unknown is 0, so a region left unset reads as Unknown rather than as EU or US.
    /// </summary>
    public enum RegionEnum
    {
        Unknown = 0,
        EU = 1,
        US = 2,
    }

    public class RemoteResponse
    {
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    /// <summary>
    /// Success is 0, the default, so a response whose Result was never assigned reads as Success;
    /// only a value set by the sender tells real success apart from an unset field.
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
        IllegalForRealm = 10,
    }

    public class ResponseAuth
    {
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseAuthenticationPolicies
    {
        public List<AuthenticationPolicy> Policies;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseAuthorizeBegin
    {
        public AuthorizeBegin Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseBoolean
    {
        public bool Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseCompany
    {
        public List<string> CompanyNames;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseElevatedUser
    {
        public ViewElevatedUser User;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseElevatedUsers
    {
        public List<ViewElevatedUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseExternalLogin
    {
        public bool ExternalLoginAllowed;
        public bool ForceExternalLogin;
        public string LoginButtonText;
        public string redirectUrl;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseExternalLoginRedirect
    {
        public ExternalLoginRedirect Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseInvite
    {
        public string InviteURL;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseLoginAuthentication
    {
        public ViewUser User;
        public Metadata MetaData;
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseLoginOptions
    {
        public LoginOptions Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseRealmConfig
    {
        public ResponseRealmConfigRealmConfig SSOConfiguration;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseRealmConfigRealmConfig
    {
        public int RealmID;
        public string RealmDesription;
        /// <summary>
        /// ValidatorType is a bare int rather than an enum, so no type here states which values it
        /// accepts.
        /// </summary>
        public int ValidatorType;
        public string ValidationCertURL;
        public bool LockedUser;
        public bool UpdateUserFromToken;
        public string ExternalLoginUrl;
        public string ExternalLoginButtonText;
        public string ExternalLoginGreeting;
        public string ExternalLoginHelperText;
        public string ExternalLoginHelperLink;
        public List<string> ValidatedDomains;
        public List<string> LockedDomains;
        public bool ForceExternalLogin;
    }

    public class ResponseSalt
    {
        public int ProtocolVersion;
        public int HashCount;
        public string Salt;
        /// <summary>
        /// NotValidated is a flag of its own beside Result, so it can be true while Result holds a
        /// value other than NotValidated.
        /// </summary>
        public bool NotValidated;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseSessionClaims
    {
        public UserSessionClaims Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseString
    {
        public string Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseUser
    {
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
        public ViewUser User;
    }

    public class ResponseUserSession
    {
        public UserSession Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class ResponseUsers
    {
        public List<ViewUser> Users;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public class UserAuthenticationInput
    {
        public UserAuthenticationInputTypeEnum CodeType;
        public string Code;
    }

    /// <summary>
    /// Values skip 3, so an integer cast can produce an unnamed value, and the codes do not line up
    /// with LoginOptionsLoginModeEnum: EmailOnetimePassword is 2 here but 4 there.
    /// </summary>
    public enum UserAuthenticationInputTypeEnum
    {
        HashedPassword = 1,
        EmailOnetimePassword = 2,
        TimebasedOneTimePassword = 4,
    }

    public class UserIdentity
    {
        public UserIdentityTypeEnum ValueType;
        public string Value;
    }

    /// <summary>
    /// LegacyAuth (3) is declared before Bearer (2), so declaration order is not numeric order;
    /// comparisons and serialized numbers follow the values.
    /// </summary>
    public enum UserIdentityTypeEnum
    {
        Login = 1,
        LegacyAuth = 3,
        Bearer = 2,
    }

    public class UserSession
    {
        public UserSessionClaims Claims;
        public string Resource;
        public string AccessToken;
    }

    public class UserSessionClaims
    {
        public List<AuthenticationMethodReferenceEnum> AuthenticationMethods;
        public ViewUser User;
        public Metadata Meta;
        /// <summary>
        /// Both bounds are nullable, so either may be missing; any comparison against the current
        /// time must handle null first.
        /// </summary>
        public DateTime? ValidFrom;
        public DateTime? ValidTo;
    }

    /// <summary>
    /// Repeats every ViewUser field and adds AdminAccess and ActorLogin instead of deriving from
    /// ViewUser, so a field added to one class is absent from the other unless it is added there by
    /// hand.
    /// </summary>
    public class ViewElevatedUser
    {
        public bool AdminAccess;
        public bool ActorLogin;
        public int ID;
        public int RealmID;
        public string Guid;
        public string EMail;
        public string Login;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public string SSORights;
        public bool IsValidated;
        public bool IsActive;
        public bool IsDeleted;
        /// <summary>
        /// Marked not required, so a payload without it leaves EnableEotp false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool EnableEotp;
    }

    public class ViewUser
    {
        public int ID;
        public int RealmID;
        public string Guid;
        public string EMail;
        public string Login;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public string SSORights;
        public bool IsValidated;
        public bool IsActive;
        public bool IsDeleted;
        [DataMember(IsRequired = false)]
        public bool EnableEotp;
    }
}
