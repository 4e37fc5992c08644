/*
 * Static facade over a user-service client from ServiceWrapper.Instance() that stores and revokes
 * session tokens, requests password resets, authenticates users and opens sessions. A credential
 * is built by fetching a user's salt and hash count and iterating SHA-256 over password plus salt.
 * The result is hashed once more with a salt and prefixed with the login. Session creation also
 * salts every input code with a random six-digit nonce sent alongside. Three recognised service
 * fault types become ValidationException, SessionExpiredException or PermissionDeniedException,
 * and any other exception is wrapped in GenericException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using NordeBex.ClientLib.UserService;

internal sealed partial class UserServiceFacade
{
    /// <summary>
    /// Writes the token to a static property on ServiceWrapper, so it is shared across the process.
    /// </summary>
    public static void StoreSessionToken(string sessionToken) =>
        ServiceWrapper.SessionToken = sessionToken;

    public static void RevokeSession(string sessionToken)
    {
        var client = ServiceWrapper.Instance();
        client.DeleteSession(sessionToken);
    }

    public static void SendPasswordReset(string email, string returnUrl)
    {
        var client = ServiceWrapper.Instance();
        client.ResetPassword(email, returnUrl);
    }

    /// <summary>
    /// Returns only the login-prefixed credential text; the bare hash is dropped.
    /// </summary>
    public static string HashCredential(string login, string password)
    {
        var client = ServiceWrapper.Instance();

        return HashCredential(client, login, password).CredentialText;
    }

    /// <summary>
    /// Loads user details with a credential and maps them to a UserRecord whose LookupKey is that
    /// same credential.
    /// </summary>
    private static UserRecord GetUserRecord(UserServiceClient client, string credential)
    {
        try
        {
            return UserRecord.FromViewUser(client.GetUserDetail(credential).User, credential);
        }
        catch (Exception ex)
        {
            // Only a Fault whose Type equals one of three decoded strings gets a specific
            // exception. Every other failure, including other fault types, becomes a
            // GenericException that keeps the original message and inner exception.
            if (ex is ExternalFaultMessage.Fault fm)
            {
                var faultType = fm.Type;
                if (faultType == ResourceDecoder.GetString(1125816820))
                    throw new ValidationException(ResourceDecoder.GetString(1125816715));
                if (faultType == ResourceDecoder.GetString(1125816802))
                    throw new SessionExpiredException(ResourceDecoder.GetString(1125816760));
                if (faultType == ResourceDecoder.GetString(1125816734))
                    throw new PermissionDeniedException(ResourceDecoder.GetString(1125816659));
            }
            throw new GenericException(ex.Message, ex);
        }
    }

    public static UserRecord AuthenticateUser(string login, string password)
    {
        var client = ServiceWrapper.Instance();
        // HashCredential runs before GetUserRecord's try block, so errors from the salt lookups
        // propagate without fault translation.
        return GetUserRecord(client, HashCredential(client, login, password).CredentialText);
    }

    public static UserSessionClaims GetSessionClaims(string sessionToken)
    {
        var client = ServiceWrapper.Instance();
        return client.ValidateSession(sessionToken).Value;
    }

    /// <summary>
    /// Starts an email one-time-password authorization for the address and returns the Value of the
    /// response.
    /// </summary>
    public static AuthorizeBegin BeginEmailAuthorization(string email)
    {
        var client = ServiceWrapper.Instance();
        var userIdentity = new UserIdentity { Value = email, ValueType = UserIdentityTypeEnum.Email };

        return client.Authorize(userIdentity,
            AuthenticationMethodReferenceEnum.EmailOneTimePassword,
            null).Value;
    }
    
    /// <summary>
    /// Shared path for every OpenSession method. It hashes HashedPassword inputs, salts every code
    /// with a fresh nonce and calls CreateSession. Failures are translated the same way as in
    /// GetUserRecord.
    /// </summary>
    private static UserSession LoginOrCreateSession(
        UserServiceClient client,
        UserIdentity userIdentity,
        string login,
        IList<UserAuthenticationInput> userAuthenticationInputs,
        string softwareAuthorizationToken)
    {
        try
        {
            // An identity or at least one input is required. The exception thrown here is caught
            // by the catch below and re-thrown as a GenericException with the same message.
            if (userIdentity == null && (userAuthenticationInputs is null || !userAuthenticationInputs.Any())) {
                throw new Exception(ResourceDecoder.GetString(1125816649));
            }

            var nonceBytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(nonceBytes);
            }
            // The uint modulo 900000 gives 0–899999, and adding 100000 gives a six-digit value
            // from 100000 to 999999. For example, 1234567 % 900000 = 334567, which becomes 434567.
            var nonce = (int)(BitConverter.ToUInt32(nonceBytes, 0) % 900000) + 100000;
            var snonce = nonce.ToString();
            List<UserAuthenticationInput> userAuthenticationInput = new List<UserAuthenticationInput>();
            if (userIdentity == null) {
                // Without an identity the login becomes a Login-type identity; its value is null
                // if login is null too.
                userIdentity = new UserIdentity { ValueType = UserIdentityTypeEnum.Login, Value = login };
            }
            if (userAuthenticationInputs != null) {
                foreach (UserAuthenticationInput cred in userAuthenticationInputs) {
                    var code = cred.Code;
                    // A HashedPassword input carries the plain password, which is replaced by the
                    // bare hash (HashValue, no login prefix). The salt owner is login, or the
                    // identity's value when login is null.
                    if (cred.CodeType == UserAuthenticationInputTypeEnum.HashedPassword) {
                        code = HashCredential(client, login ?? userIdentity.Value, cred.Code).HashValue;
                    }
                    // Every code, hashed or not, is salted with the nonce. The service therefore
                    // receives only nonce-bound values, plus the nonce itself as the third
                    // argument.
                    var h2 = HashHelper.HashWithSalt(code, snonce);
                    userAuthenticationInput.Add(new UserAuthenticationInput { Code = h2, CodeType = cred.CodeType });
                }
            }
            var loginResponse = client.CreateSession(
                userIdentity,
                userAuthenticationInput,
                snonce,
                null,
                softwareAuthorizationToken);

            return loginResponse.Value;
        } catch(Exception ex)
        {
            if (ex is ExternalFaultMessage.Fault fm)
            {
                var faultType = fm.Type;
                if (faultType == ResourceDecoder.GetString(1125816820))
                    throw new ValidationException(ResourceDecoder.GetString(1125816715));
                if (faultType == ResourceDecoder.GetString(1125816802))
                    throw new SessionExpiredException(ResourceDecoder.GetString(1125816760));
                if (faultType == ResourceDecoder.GetString(1125816734))
                    throw new PermissionDeniedException(ResourceDecoder.GetString(1125816659));
            }
            throw new GenericException(ex.Message, ex);
        }
    }

    public static UserSession OpenSessionForIdentity(UserIdentity userIdentity)
    {
        var client = ServiceWrapper.Instance();
        // No inputs are passed, so CreateSession receives an empty input list.
        return LoginOrCreateSession(client, userIdentity, null, null, null);
    }

    public static UserSession OpenSessionWithInputs(string login, IList<UserAuthenticationInput> userAuthenticationInputs)
    {
        var client = ServiceWrapper.Instance();
        return LoginOrCreateSession(client, null, login, userAuthenticationInputs, null);
    }

    public static UserSession OpenSessionWithCode(string login, string password, UserAuthenticationInputTypeEnum codeType, string code)
    {
        // HashedPassword is rejected as the extra code type because the password input already
        // uses that type.
        if (codeType == UserAuthenticationInputTypeEnum.HashedPassword)
        {
            throw new Exception(ResourceDecoder.GetString(1125816581));
        }

        // The password goes in as a HashedPassword input, so LoginOrCreateSession hashes it before
        // the nonce is applied.
        var userAuthenticationInput = new[]
        {
            new UserAuthenticationInput { CodeType = UserAuthenticationInputTypeEnum.HashedPassword, Code = password },
            new UserAuthenticationInput { CodeType = codeType, Code = code }
        };

        return OpenSessionWithInputs(login, userAuthenticationInput);
    }

    public static UserSession OpenSessionForUser(UserIdentity userIdentity, string softwareAuthorizationToken,
        params UserAuthenticationInput[] userAuthenticationInputs)
    {
        var client = ServiceWrapper.Instance();
        // The identity's value doubles as the login used to hash any password inputs.
        return LoginOrCreateSession(client, userIdentity, userIdentity?.Value, userAuthenticationInputs, softwareAuthorizationToken);
    }

    public static UserRecord GetUserRecord(string credential)
    {
        var client = ServiceWrapper.Instance();
        return GetUserRecord(client, credential);
    }

    /// <summary>
    /// Returns the text before the first colon, or the whole string when there is none. For
    /// example, "ab:cd" gives "ab".
    /// </summary>
    public static string ExtractPrefix(string email)
    {
        var login = email;
        if (email.Contains(':'))
        {
            login = email.Substring(0, email.IndexOf(':'));
        }
        return login;
    }

    /// <summary>
    /// Applies SHA-256 nTimes, starting from the UTF-8 bytes, and Base64-encodes the result. For
    /// nTimes 2 that is SHA256(SHA256(bytes)). Zero or a negative count returns the Base64 of the
    /// unhashed input.
    /// </summary>
    public static string ComputeIteratedHash(string source, int nTimes)
    {
        var sha256Hash = SHA256.Create();

        var data = Encoding.UTF8.GetBytes(source);
        for (var i = 0; i < nTimes; i++)
        {
            data = sha256Hash.ComputeHash(data);
        }

        var hash = Convert.ToBase64String(data);
        return hash;
    }

    /// <summary>
    /// Trims the login and rejects one containing a colon. It returns the iterated hash of password
    /// plus the user's salt and hands the salt back. Unlike HashCredential, it adds no final
    /// one-round hash and no login prefix.
    /// </summary>
    public static string HashPasswordWithSalt(string login, string password, out string salt)
    {
        login = login.Trim();

        if (login.Contains(':'))
        {
            throw new Exception(ResourceDecoder.GetString(1125818069));
        }
        else
        {
            var saltDs = ServiceWrapper.Instance().GetSaltForUser(login);
            salt = saltDs.Salt;

            var shaFinal = ComputeIteratedHash(password + saltDs.Salt, saltDs.HashCount);

            return shaFinal;
        }
    }

    /// <summary>
    /// CredentialText is the login-prefixed string used as a credential; HashValue is the bare hash
    /// used as a session input code.
    /// </summary>
    private sealed class CredentialHash
    {
        public string CredentialText;
        public string HashValue;
    }

    /// <summary>
    /// The login is split at its first colon, or at its first space if there is no colon.
    /// "alice:bob" hashes the password with bob's salt and hash count, then applies one more round
    /// with alice's salt. It yields "alice", separator, "bob", separator, hash.
    /// </summary>
    private static CredentialHash HashCredential(UserServiceClient client, string login, string password)
    {
        login = login.Trim();

        var separatorIndex = login.IndexOf(':');
        if (separatorIndex < 0) separatorIndex = login.IndexOf(' ');
        
        var loginWithoutSalt = login;
        string userToLoadSalt = null;
        // The index must be above zero, so a leading separator stays part of the login.
        if (separatorIndex > 0)
        {
            loginWithoutSalt = login.Substring(0, separatorIndex);
            userToLoadSalt = login.Substring(separatorIndex + 1);
        }
        var saltDs = client.GetSaltForUser(loginWithoutSalt);


        string sha256HashPartial;
        string sha256HashFinal;
        if (userToLoadSalt == null)
        {
            sha256HashPartial = ComputeIteratedHash(ComputeIteratedHash(password + saltDs.Salt, saltDs.HashCount) + saltDs.Salt, 1);
            sha256HashFinal = loginWithoutSalt + ResourceDecoder.GetString(1125802920) + sha256HashPartial;
        }
        else
        {
            var saltMsDs = client.GetSaltForUser(userToLoadSalt);
            // The second lookup is checked, and a non-success result throws a GenericException
            // with the service's message.
            if (saltMsDs.Result != Result.Success)
            {
                throw new GenericException(saltMsDs.Message, null);
            }
            sha256HashPartial = ComputeIteratedHash(ComputeIteratedHash(password + saltMsDs.Salt, saltMsDs.HashCount) + saltDs.Salt, 1);
            sha256HashFinal = loginWithoutSalt + ResourceDecoder.GetString(1125802920) + userToLoadSalt + ResourceDecoder.GetString(1125802920) + sha256HashPartial;
        }


        return new CredentialHash
        {
            CredentialText = sha256HashFinal,
            HashValue = sha256HashPartial
        };
    }
    
    public static ResponseExternalLogin GetExternalLogin(string email, string callbackURL)
    {
        var client = ServiceWrapper.Instance();
        return client.ExternalLogin(email, callbackURL);
    }

    /// <summary>
    /// Flat copy of the service's user fields plus the credential that was used to fetch them.
    /// </summary>
    public sealed class UserRecord
    {
        public string LookupKey;
        public int Id;
        public string Email;
        public string Login;
        public string Guid;
        public DateTime Created;
        public DateTime Changed;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public bool IsActive;

        internal static UserRecord FromViewUser(ViewUser user, string lookupKey)
        {
            return new UserRecord
            {
                LookupKey = lookupKey,
                Id = user.ID,
                Guid = user.Guid,
                Email = user.EMail,
                Login = user.Login,
                Created = user.Created,
                Changed = user.Changed,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Company = user.Company,
                Phone = user.Phone,
                Language = user.Language,
                Newsletter = user.Newsletter,
                IsActive = user.IsActive
            };
        }
    }
}
