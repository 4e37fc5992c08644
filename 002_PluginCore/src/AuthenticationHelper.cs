/*
 * Wraps a user-service client for sign-in, session, password and user-lookup calls, each public
 * method first creating a fresh client from Defaults.CreateSettingsKey. Passwords are never sent
 * as typed: HashCredential fetches per-login salts and builds an iterated SHA-256 hash, and SignIn
 * further salts every authentication input with a random six-digit nonce passed along to
 * CreateSession. LoadUser and SignIn translate recognised service fault codes into specific
 * exceptions and wrap everything else in UserServiceException. The other public methods have no
 * try block, so client failures reach their callers unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AuthenticationHelper
{
    /// <summary>
    /// Only writes the shared Defaults.DefaultName; no method in this class reads it back.
    /// </summary>
    public static void SetSessionKey(string key)
    {
        Defaults.DefaultName = key;
    }

    public static void RevokeSession(string session)
    {
        var client = Defaults.CreateSettingsKey();
        client.DeleteSession(session);
    }
    public static void ChangePassword(string user, string password)
    {
        var client = Defaults.CreateSettingsKey();
        client.ChangePassword(user, password);
    }
    public static string HashPassword(string login, string password)
    {
        var client = Defaults.CreateSettingsKey();
        var credential = HashCredential(client, login, password);
        return credential.StoredHash;
    }

    /// <summary>
    /// The reference is passed straight to GetUserDetail and also stored on the record; FindUser
    /// passes a StoredHash here as that reference.
    /// </summary>
    static UserRecord LoadUser(NordeBex.ClientLib.UserService.UserServiceClient client, string reference)
    {
        try
        {
            var user = UserRecord.FromViewUser(client.GetUserDetail(reference).User, reference);
            return user;
        }
        catch (Exception ex)
        {
            // Only the three recognised fault codes get dedicated exception types; unknown fault
            // codes fall through to the generic wrap below.
            if (ex is ApiClient.ServiceFaultException)
            {
                var code = (ex as ApiClient.ServiceFaultException).ErrorCode;

                if (code == StringResolver.Decode(344099942))
                    throw new RemoteRejectedException(StringResolver.Decode(344100029));
                if (code == StringResolver.Decode(344099988))
                    throw new RemoteLockedException(StringResolver.Decode(344100050));
                if (code == StringResolver.Decode(344099976))
                    throw new RemoteExpiredException(StringResolver.Decode(344100037));
            }

            throw new UserServiceException(ex.Message, ex);
        }
    }
    /// <summary>
    /// Hashes the credentials first, so a login containing ':' or a space takes the database path
    /// in HashCredential before the lookup.
    /// </summary>
    public static UserRecord FindUser(string login, string password)
    {
        var client = Defaults.CreateSettingsKey();
        var user = LoadUser(client, HashCredential(client, login, password).StoredHash);
        return user;
    }
    /// <summary>
    /// Returns only the Value of the validation response; any result or message fields on it are
    /// dropped.
    /// </summary>
    public static NordeBex.ClientLib.UserService.UserSessionClaims GetSessionClaims(string session)
    {
        var client = Defaults.CreateSettingsKey();
        var claims = client.ValidateSession(session).Value;
        return claims;
    }
    public static NordeBex.ClientLib.UserService.AuthorizeBegin BeginEmailAuthorization(string email)
    {
        var client = Defaults.CreateSettingsKey();
        // The third argument is left null.
        var begin = client.Authorize(new NordeBex.ClientLib.UserService.UserIdentity
        {
            ValueType = NordeBex.ClientLib.UserService.UserIdentityTypeEnum.Email,
            Value = email
        }, NordeBex.ClientLib.UserService.AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;

        return begin;
    }
    static NordeBex.ClientLib.UserService.UserSession SignIn(NordeBex.ClientLib.UserService.UserServiceClient client, NordeBex.ClientLib.UserService.UserIdentity identity, string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs, string context)
    {
        try
        {
            // Only the case with neither an identity nor any input is rejected; an identity with
            // no inputs sends an empty input list.
            if (identity == null)
                if (inputs == null || !inputs.Any())
                    throw new Exception(StringResolver.Decode(344100067));

            var nonceBytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(nonceBytes);
            // The remainder lies in 0..899999, so the nonce is always six digits, 100000 to
            // 999999. Example: a random value of 1234567 gives 1234567 % 900000 = 334567, plus
            // 100000 = 434567.
            var nonce = 100000 + (int)(BitConverter.ToUInt32(nonceBytes, 0) % 900000);
            var nonceText = nonce.ToString();
            var hashedInputs = new List<NordeBex.ClientLib.UserService.UserAuthenticationInput>();

            // Without an explicit identity the login string is used as a Login-type identity.
            if (identity == null)
                identity = new NordeBex.ClientLib.UserService.UserIdentity
                {
                    ValueType = NordeBex.ClientLib.UserService.UserIdentityTypeEnum.Login,
                    Value = login
                };


            if (inputs != null)
            {
                foreach (var input in inputs)
                {
                    var code = input.Code;

                    // Hashed passwords are replaced by the bare Hash, not StoredHash. When login
                    // is null, the identity value stands in as the login.
                    if (input.CodeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
                        code = HashCredential(client, login ?? identity.Value, input.Code).Hash;

                    // Every input, hashed or not, is salted with the same nonce text that goes to
                    // CreateSession.
                    var salted = OtpGenerator.ComputeSaltedHash(code, nonceText);

                    hashedInputs.Add(new NordeBex.ClientLib.UserService.UserAuthenticationInput
                    {
                        Code = salted,
                        CodeType = input.CodeType
                    });
                }
            }




            var session = client.CreateSession(identity, hashedInputs, nonceText, null, context).Value;

            return session;
        }
        catch (Exception ex)
        {
            // Known service error codes become specific exceptions; any other failure, including
            // the argument check above, is rethrown wrapped as a UserServiceException.
            if (ex is ApiClient.ServiceFaultException)
            {
                var code = (ex as ApiClient.ServiceFaultException).ErrorCode;

                if (code == StringResolver.Decode(344099942))
                    throw new RemoteRejectedException(StringResolver.Decode(344100029));
                if (code == StringResolver.Decode(344099988))
                    throw new RemoteLockedException(StringResolver.Decode(344100050));
                if (code == StringResolver.Decode(344099976))
                    throw new RemoteExpiredException(StringResolver.Decode(344100037));
            }

            throw new UserServiceException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Sends no inputs, so the session request carries an empty input list.
    /// </summary>
    public static NordeBex.ClientLib.UserService.UserSession SignInIdentity(NordeBex.ClientLib.UserService.UserIdentity identity)
    {
        var client = Defaults.CreateSettingsKey();
        var session = SignIn(client, identity, null, null, null);
        return session;
    }
    /// <summary>
    /// A null or empty input list is allowed only because SignIn then builds a Login identity from
    /// the login; with no identity the request is rejected.
    /// </summary>
    public static NordeBex.ClientLib.UserService.UserSession SignInWithInputs(string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs)
    {
        var client = Defaults.CreateSettingsKey();
        var session = SignIn(client, null, login, inputs, null);
        return session;
    }
    public static NordeBex.ClientLib.UserService.UserSession SignInWithCredential(string login, string loginCode, NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum codeType, string code)
    {
        // The login code already fills the hashed-password slot, so the second code must be of
        // another type.
        if (codeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
            throw new Exception(StringResolver.Decode(344099639));

        // The login code (the password) is sent as the hashed-password input ahead of the
        // credential, and both are nonce-salted in SignIn.
        var inputs = new NordeBex.ClientLib.UserService.UserAuthenticationInput[]
        {
            new NordeBex.ClientLib.UserService.UserAuthenticationInput
            {
                Code = loginCode,
                CodeType = NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword,
            },
            new NordeBex.ClientLib.UserService.UserAuthenticationInput
            {
                CodeType = codeType,
                Code = code
            },
        };

        var session = SignInWithInputs(login, inputs);
        return session;
    }
    /// <summary>
    /// Unlike the other entry points no login is passed, so any HashedPassword input is hashed
    /// against identity.Value.
    /// </summary>
    public static NordeBex.ClientLib.UserService.UserSession SignInWithPreparedInputs(NordeBex.ClientLib.UserService.UserIdentity identity, string context, NordeBex.ClientLib.UserService.UserAuthenticationInput[] inputs)
    {
        var client = Defaults.CreateSettingsKey();
        var session = SignIn(client, identity, null, inputs, context);
        return session;
    }
    public static UserRecord GetUser(string reference)
    {
        var client = Defaults.CreateSettingsKey();
        var user = LoadUser(client, reference);
        return user;
    }
    /// <summary>
    /// Splits only on the first ':'; "alice:db1" gives "alice". Unlike HashCredential it ignores
    /// spaces. A null value throws.
    /// </summary>
    public static string GetLoginPrefix(string value)
    {
        if (value.Contains(':'))
            return value.Substring(0, value.IndexOf(':'));
        else
            return value;
    }


    /// <summary>
    /// Plain data copied from the service's ViewUser; Reference holds the caller's lookup value
    /// rather than anything returned by the service.
    /// </summary>
    public sealed class UserRecord
    {
        public string Reference;
        public int UserId;
        public string Email;
        public string Login;
        public string Guid;
        public DateTime CreatedAt;
        public DateTime ChangedAt;
        public string FirstName;
        public string LastName;
        public string Phone;
        public string Company;
        public string Language;
        public bool Newsletter;
        public bool IsActive;
        
        internal static UserRecord FromViewUser(NordeBex.ClientLib.UserService.ViewUser user, string reference)
        {
            var record = new UserRecord()
            {
                Reference = reference,
                UserId = user.ID,
                Guid = user.Guid,
                Email = user.EMail,
                Login = user.Login,
                CreatedAt = user.Created,
                ChangedAt = user.Changed,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Company = user.Company,
                Phone = user.Phone,
                Language = user.Language,
                Newsletter = user.Newsletter,
                IsActive = user.IsActive
            };

            return record;
        }
    }
    /// <summary>
    /// Hashes the raw digest bytes, not their text, on each round; count 2 is SHA256(SHA256(UTF-8
    /// value)). A count of 0 or less returns the Base64 of the UTF-8 input itself.
    /// </summary>
    public static string HashIterated(string value, int count)
    {
        var sha = System.Security.Cryptography.SHA256.Create();
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);

        for (var i = 0; i < count; i++)
            bytes = sha.ComputeHash(bytes);

        return Convert.ToBase64String(bytes);
    }
    /// <summary>
    /// Rejects ':' but not spaces, so the database form is never formed here. The salt is handed
    /// back through the out parameter.
    /// </summary>
    public static string HashWithSalt(string login, string password, out string salt)
    {
        login = login.Trim();

        if (login.Contains(':'))
            throw new Exception(StringResolver.Decode(344099655));

        var client = Defaults.CreateSettingsKey();
        var saltResponse = client.GetSaltForUser(login);
        salt = saltResponse.Salt;

        // Returns the inner iterated hash only, without the extra salted round that HashCredential
        // adds.
        var hash = HashIterated(password + saltResponse.Salt, saltResponse.HashCount);
        return hash;
    }
    /// <summary>
    /// StoredHash carries the login (and database) prefix before the hash; Hash is the bare value.
    /// </summary>
    private sealed class HashedCredential
    {
        public string StoredHash;
        public string Hash;
    }
    private static HashedCredential HashCredential(NordeBex.ClientLib.UserService.UserServiceClient client, string login, string password)
    {
        login = login.Trim();
        var userLogin = login;
        string database = null;
        // ':' takes precedence; a space is only used as the separator when no ':' is present.
        var separator = login.IndexOf(':');

        if (separator < 0)
            separator = login.IndexOf(' ');

        // A separator at index 0 is ignored, so ":db" is treated as a whole login with no database
        // part.
        if (separator > 0)
        {
            userLogin = login.Substring(0, separator);
            database = login.Substring(separator + 1);
        }

        // The user's salt is always fetched, even in the database case, because it salts the final
        // round.
        var userSalt = client.GetSaltForUser(userLogin);
        string hash;
        string storedHash;

        if (database == null)
        {
            // Inner hash: password + salt over HashCount rounds; outer: that Base64 text + salt,
            // one more round.
            hash = HashIterated(HashIterated(password + userSalt.Salt, userSalt.HashCount) + userSalt.Salt, 1);
            storedHash = userLogin + StringResolver.Decode(344094366) + hash;
        }
        else
        {
            // In the database form the database's salt and count drive the inner hash, while the
            // user's salt still salts the outer round.
            var databaseSalt = client.GetSaltForUser(database);

            // Only the database salt response is checked for success here.
            if (databaseSalt.Result != NordeBex.ClientLib.UserService.RemoteResponseExecutionResultEnum.Success)
                throw new UserServiceException(databaseSalt.Message, null);

            hash = HashIterated(HashIterated(password + databaseSalt.Salt, databaseSalt.HashCount) + userSalt.Salt, 1);
            // Example: "alice db1" gives userLogin "alice", database "db1", and a stored hash of
            // alice, db1 and the hash joined by the same resolved separator.
            storedHash = userLogin + StringResolver.Decode(344094366) + database + StringResolver.Decode(344094366) + hash;
        }

        var credential = new HashedCredential
        {
            StoredHash = storedHash,
            Hash = hash
        };

        return credential;
    }
    /// <summary>
    /// Passes provider and token through unchanged and returns the raw service response.
    /// </summary>
    public static NordeBex.ClientLib.UserService.ResponseExternalLogin StartExternalLogin(string provider, string token)
    {
        var client = Defaults.CreateSettingsKey();
        var response = client.ExternalLogin(provider, token);
        return response;
    }
}
