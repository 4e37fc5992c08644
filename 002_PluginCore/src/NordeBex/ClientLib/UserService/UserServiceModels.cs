/*
 * Data shapes for a user-service client: login options and modes, authentication policies,
 * one-time-passcode starts, realm configuration, sessions with claims, user views and a family of
 * response wrappers. Nearly every response pairs its payload with a Message string and a
 * RemoteResponseExecutionResultEnum Result, so callers check Result before trusting the payload.
 * The classes hold no logic, and several enums reuse the same concept names under different
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService
{
    /// <summary>
    /// The numbers differ from the matching names in the other enums: TimebasedOneTimePassword is 4
    /// here but 3 in LoginOptionsLoginModeEnum, and EmailOneTimePassword is 3 here but 4 there, so
    /// convert between these enums by name, never by casting the integer.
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

    public class AuthenticationPolicy
    {
        public string DomainName;
        public bool ForceExternalLogin;
        public int RealmID;
    }

    /// <summary>
    /// EotpBegin is a separate reference and may be null when no email passcode was started.
    /// </summary>
    public class AuthorizeBegin
    {
        public string Handle;
        public EmailOnetimePasscodeBegin EotpBegin;
    }

    public class ClientConfiguration
    {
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
    /// No member has value 0, so a default-initialized field of this type holds an unnamed value.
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

    /// <summary>
    /// Email one-time password is 4 here but 2 in UserAuthenticationInputTypeEnum; a cast such as
    /// (UserAuthenticationInputTypeEnum)LoginOptionsLoginModeEnum.EmailOnetimePassword produces the
    /// unnamed value 4 in that enum's numbering, which is its TimebasedOneTimePassword.
    /// </summary>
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
        /// This member is declared optional, unlike its neighbours; if it is absent, the list stays
        /// null, so readers must handle null as well as empty.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PermissionEnum> GrantedPermissions;
    }

    /// <summary>
    /// There is no zero member; default(PermissionEnum) is 0 and matches neither permission.
    /// </summary>
    public enum PermissionEnum
    {
        AdminRead = 1,
        AdminWrite = 2,
    }

    /// <summary>
    /// Unknown is 0, so an unset region field reads as Unknown rather than as EU or US.
    /// </summary>
    public enum RegionEnum
    {
        Unknown = 0,
        EU = 1,
        US = 2,
    }

    /// <summary>
    /// Result defaults to Success because Success is 0, so a newly constructed response looks
    /// successful until Result is set explicitly.
    /// </summary>
    public class RemoteResponse
    {
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }

    public enum RemoteResponseExecutionResultEnum
    {
        /// <summary>
        /// Being the zero value, Success is also what any response of this family reports before
        /// its Result field is assigned.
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

    /// <summary>
    /// ProtocolVersion, HashCount and Salt arrive together in one response, so a caller reads all
    /// three from the same instance.
    /// </summary>
    public class ResponseSalt
    {
        public int ProtocolVersion;
        public int HashCount;
        public string Salt;
        /// <summary>
        /// Separate from Result, which also has a NotValidated value; nothing here keeps the flag
        /// and the enum in agreement.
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
    /// Value 3 is skipped; casting 3 to this enum yields an unnamed value, not
    /// EmailOnetimePassword.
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
    /// Declared out of numeric order: Login is 1, Bearer 2 and LegacyAuth 3, so the assigned
    /// values, not the position in the list, are the codes.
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
        /// Both bounds are nullable; null means the bound was not supplied, whereas a non-nullable
        /// DateTime would default to DateTime.MinValue.
        /// </summary>
        public DateTime? ValidFrom;
        public DateTime? ValidTo;
    }

    /// <summary>
    /// Repeats every ViewUser field and adds AdminAccess and ActorLogin, but it does not derive
    /// from ViewUser, so values must be copied field by field to pass it where a ViewUser is
    /// expected.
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
        /// <summary>
        /// Non-nullable, so a missing value reads as DateTime.MinValue rather than null.
        /// </summary>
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
