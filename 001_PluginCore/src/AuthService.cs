/*
 * Wraps calls to a user service client for sign-in, session creation, user lookup and account
 * changes. Most public methods get a new client from Defaults.CreateSettingsKey and pass it to
 * private helpers, so salt lookups and the final call use the same client. For sign-in,
 * BuildHashedCredential fetches per-login salts and hash counts and repeats SHA-256. OpenSession
 * then salts each authentication code again with a random six-digit nonce that is sent with the
 * request. LoadUserInfo and OpenSession turn three service fault codes into login, expiry and lock
 * exceptions and wrap every other failure in UserServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class AuthService
{
    /// <summary>
    /// Only assigns the value to Defaults.DefaultName; it takes no other action.
    /// </summary>
    public static void SetLogPath(string path)
    {
        Defaults.DefaultName = path;
    }

    /// <summary>
    /// The login is passed to DeleteSession exactly as given, without trimming or hashing.
    /// </summary>
    public static void RemoveUser(string login)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        client.DeleteSession(login);
    }

    /// <summary>
    /// Unlike the sign-in paths, the password goes to the service as given, with no salt lookup or
    /// hashing here.
    /// </summary>
    public static void ChangePassword(string login, string password)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        client.ChangePassword(login, password);
    }

    /// <summary>
    /// Needs one salt lookup, or two for a "user:acting" login. Only the credential string is
    /// returned and the bare hash is dropped.
    /// </summary>
    public static string BuildCredential(string login, string password)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return BuildHashedCredential(client, login, password).Credential;
    }

    /// <summary>
    /// The three typed exceptions are thrown from inside the catch, so they are not wrapped again.
    /// Unknown fault codes and every non-fault exception become UserServiceException, with the
    /// original kept as the inner exception.
    /// </summary>
    private static UserInfo LoadUserInfo(NordeBex.ClientLib.UserService.UserServiceClient client, string lookupKey)
    {
        try
        {
            return UserInfo.FromViewUser(client.GetUserDetail(lookupKey).User, lookupKey);
        }
        catch (Exception ex)
        {
            if (ex is ApiClient.ServiceFaultException)
            {
                string errorCode = (ex as ApiClient.ServiceFaultException).ErrorCode;
                if (errorCode == ResourceStrings.GetString(446005938))
                {
                    throw new InvalidLoginException(ResourceStrings.GetString(446005865));
                }

                if (errorCode == ResourceStrings.GetString(446005824))
                {
                    throw new ExpiredPasswordException(ResourceStrings.GetString(446005766));
                }

                if (errorCode == ResourceStrings.GetString(446005852))
                {
                    throw new LockedAccountException(ResourceStrings.GetString(446005777));
                }
            }

            throw new UserServiceException(ex.Message, ex);
        }
    }

    /// <summary>
    /// The lookup key is the full hashed credential, so the returned UserInfo.LookupKey holds that
    /// credential string, not the plain login.
    /// </summary>
    public static UserInfo LoadUserInfoByLogin(string login, string password)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return LoadUserInfo(client, BuildHashedCredential(client, login, password).Credential);
    }

    public static NordeBex.ClientLib.UserService.UserSessionClaims GetSessionClaims(string session)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return client.ValidateSession(session).Value;
    }

    /// <summary>
    /// Starts an email one-time-password flow for the address. The third Authorize argument is
    /// passed as null.
    /// </summary>
    public static NordeBex.ClientLib.UserService.AuthorizeBegin BeginAuthorization(string email)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        NordeBex.ClientLib.UserService.UserIdentity identity = new NordeBex.ClientLib.UserService.UserIdentity();
        identity.Value = email;
        identity.ValueType = NordeBex.ClientLib.UserService.UserIdentityTypeEnum.Email;
        return client.Authorize(identity, NordeBex.ClientLib.UserService.AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
    }

    /// <summary>
    /// Builds the identity, hashes every input with one shared nonce and creates the session,
    /// mapping faults the same way LoadUserInfo does.
    /// </summary>
    private static NordeBex.ClientLib.UserService.UserSession OpenSession(NordeBex.ClientLib.UserService.UserServiceClient client, NordeBex.ClientLib.UserService.UserIdentity identity, string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs, string context)
    {
        try
        {
            if (identity == null)
            {

                // Without an identity, at least one input is required. Because this throw is
                // inside the try, callers receive it wrapped in UserServiceException.
                if (inputs != null ? !inputs.Any() : true)
                {
                    throw new Exception(ResourceStrings.GetString(446005815));
                }
            }

            // One nonce salts all inputs and is also passed to CreateSession, so the service can
            // repeat the same salting.
            string nonce = CreateNonce().ToString();
            List<NordeBex.ClientLib.UserService.UserAuthenticationInput> hashedInputs = new List<NordeBex.ClientLib.UserService.UserAuthenticationInput>();
            if (identity == null)
            {
                NordeBex.ClientLib.UserService.UserIdentity loginIdentity = new NordeBex.ClientLib.UserService.UserIdentity();
                loginIdentity.Value = login;
                loginIdentity.ValueType = NordeBex.ClientLib.UserService.UserIdentityTypeEnum.Login;
                identity = loginIdentity;
            }

            if (inputs != null)
            {
                foreach (NordeBex.ClientLib.UserService.UserAuthenticationInput input in inputs)
                {
                    var code = input.Code;
                    // For this type the caller supplies the plain password. It is swapped for the
                    // Hash from BuildHashedCredential, not the Credential string, so login must be
                    // set here.
                    if (input.CodeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
                    {
                        code = BuildHashedCredential(client, login, input.Code).Hash;
                    }

                    string hashedCode = OtpGenerator.ComputeSaltedHash(code, nonce);
                    hashedInputs.Add(new NordeBex.ClientLib.UserService.UserAuthenticationInput()
                    {
                        Code = hashedCode,
                        CodeType = input.CodeType
                    }
                    );
                }
            }

            // When inputs is null, an empty list is sent.
            return client.CreateSession(identity, hashedInputs, nonce, null, context).Value;
        }
        catch (Exception ex)
        {
            if (ex is ApiClient.ServiceFaultException)
            {
                string errorCode = (ex as ApiClient.ServiceFaultException).ErrorCode;
                if (errorCode == ResourceStrings.GetString(446005938))
                {
                    throw new InvalidLoginException(ResourceStrings.GetString(446005865));
                }

                if (errorCode == ResourceStrings.GetString(446005824))
                {
                    throw new ExpiredPasswordException(ResourceStrings.GetString(446005766));
                }

                if (errorCode == ResourceStrings.GetString(446005852))
                {
                    throw new LockedAccountException(ResourceStrings.GetString(446005777));
                }
            }

            throw new UserServiceException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Maps a random unsigned 32-bit value into 100000..999999. For example, 1000000 % 900000 =
    /// 100000, which gives 200000.
    /// </summary>
    private static int CreateNonce()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
        {
            generator.GetBytes(bytes);
        }

        return 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 900000);
    }

    /// <summary>
    /// Sends no inputs and no login, so only the identity reaches CreateSession.
    /// </summary>
    public static NordeBex.ClientLib.UserService.UserSession OpenSessionForIdentity(NordeBex.ClientLib.UserService.UserIdentity identity)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return OpenSession(client, identity, null, null, null);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionWithInputs(string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return OpenSession(client, null, login, inputs, null);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionWithCode(string login, string password, NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum codeType, string code)
    {
        // Slot 0 is already the HashedPassword input, so the extra code must be of another type.
        if (codeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
        {
            throw new Exception(ResourceStrings.GetString(446006755));
        }

        NordeBex.ClientLib.UserService.UserAuthenticationInput[] inputs = new NordeBex.ClientLib.UserService.UserAuthenticationInput[2];
        NordeBex.ClientLib.UserService.UserAuthenticationInput passwordInput = new NordeBex.ClientLib.UserService.UserAuthenticationInput();
        passwordInput.CodeType = NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword;
        // The plain password is stored here; OpenSession hashes it later.
        passwordInput.Code = password;
        inputs[0] = passwordInput;
        NordeBex.ClientLib.UserService.UserAuthenticationInput codeInput = new NordeBex.ClientLib.UserService.UserAuthenticationInput();
        codeInput.CodeType = codeType;
        codeInput.Code = code;
        inputs[1] = codeInput;
        return OpenSessionWithInputs(login, inputs);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionForUser(NordeBex.ClientLib.UserService.UserIdentity identity, string context, NordeBex.ClientLib.UserService.UserAuthenticationInput[] inputs)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        // The identity's value doubles as the login used for any HashedPassword input.
        return OpenSession(client, identity, identity?.Value, inputs, context);
    }

    public static UserInfo LoadUserInfoByName(string lookupKey)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return LoadUserInfo(client, lookupKey);
    }

    /// <summary>
    /// "alice:bob" gives "alice", and "alice" comes back unchanged. Only the first colon counts.
    /// </summary>
    public static string GetLoginPrefix(string login)
    {
        if (!login.Contains(':'))
        {
            return login;
        }

        return login.Substring(0, login.IndexOf(':'));
    }

    /// <summary>
    /// Hashes the UTF-8 bytes the given number of times and returns Base64. With 2 the result is
    /// SHA256(SHA256(bytes)). With 0 or a negative count the unhashed bytes are encoded.
    /// </summary>
    public static string ComputeSaltedHash(string value, int iterations)
    {
        SHA256 sha = SHA256.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        for (int i = 0; i < iterations; i++)
        {
            bytes = sha.ComputeHash(bytes);
        }

        return Convert.ToBase64String(bytes);
    }

    public static string HashPasswordWithSalt(string login, string password, out string salt)
    {
        // The login is trimmed, and "user:acting" forms are rejected. The result is the
        // single-stage hash, without the extra outer round that BuildHashedCredential adds.
        login = login.Trim();
        if (login.Contains(':'))
        {
            throw new Exception(ResourceStrings.GetString(446006675));
        }

        NordeBex.ClientLib.UserService.ResponseSalt response = Defaults.CreateSettingsKey().GetSaltForUser(login);
        salt = response.Salt;
        return ComputeSaltedHash(password + response.Salt, response.HashCount);
    }

    /// <summary>
    /// Splits an optional acting login from the user login, then derives the hash and credential
    /// from the service-supplied salts.
    /// </summary>
    private static HashedCredential BuildHashedCredential(NordeBex.ClientLib.UserService.UserServiceClient client, string login, string password)
    {
        login = login.Trim();
        string userLogin = login;
        string actingLogin = null;
        // A colon wins over a space. "alice bob" splits like "alice:bob" into user "alice" and
        // acting "bob".
        int separator = login.IndexOf(':');
        if (separator < 0)
        {
            separator = login.IndexOf(' ');
        }

        // A separator at index 0 gives no split, so the whole trimmed login stays the user login.
        if (separator > 0)
        {
            userLogin = login.Substring(0, separator);
            actingLogin = login.Substring(separator + 1);
        }

        NordeBex.ClientLib.UserService.ResponseSalt userSalt = client.GetSaltForUser(userLogin);
        string hash, credential;
        if (actingLogin == null)
        {
            // Password plus the user's salt is hashed HashCount times, then that Base64 text plus
            // the same salt gets one more SHA-256 round.
            hash = ComputeSaltedHash(ComputeSaltedHash(password + userSalt.Salt, userSalt.HashCount) + userSalt.Salt, 1);
            credential = userLogin + ResourceStrings.GetString(446003274) + hash;
        }
        else
        {
            NordeBex.ClientLib.UserService.ResponseSalt actingSalt = client.GetSaltForUser(actingLogin);
            // A non-zero Result on the acting login's salt response stops with that response's
            // Message.
            if (actingSalt.Result != 0)
            {
                throw new UserServiceException(actingSalt.Message, null);
            }

            // The inner hash uses the acting login's salt and count, while the outer round uses
            // the user's salt.
            hash = ComputeSaltedHash(ComputeSaltedHash(password + actingSalt.Salt, actingSalt.HashCount) + userSalt.Salt, 1);
            // User, acting login and hash are joined with the same resource-string separator used
            // in the single-login form.
            credential = userLogin + ResourceStrings.GetString(446003274) + actingLogin + ResourceStrings.GetString(446003274) + hash;
        }

        HashedCredential result = new HashedCredential();
        result.Credential = credential;
        result.Hash = hash;
        return result;
    }

    public static NordeBex.ClientLib.UserService.ResponseExternalLogin BeginExternalLogin(string provider, string callback)
    {
        NordeBex.ClientLib.UserService.UserServiceClient client = Defaults.CreateSettingsKey();
        return client.ExternalLogin(provider, callback);
    }

    /// <summary>
    /// Plain field copy of a service ViewUser together with the key it was looked up by.
    /// </summary>
    public sealed class UserInfo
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

        internal static UserInfo FromViewUser(NordeBex.ClientLib.UserService.ViewUser user, string lookupKey)
        {
            UserInfo info = new UserInfo();
            info.LookupKey = lookupKey;
            info.Id = user.ID;
            info.Guid = user.Guid;
            info.Email = user.EMail;
            info.Login = user.Login;
            info.Created = user.Created;
            info.Changed = user.Changed;
            info.FirstName = user.FirstName;
            info.LastName = user.LastName;
            info.Company = user.Company;
            info.Phone = user.Phone;
            info.Language = user.Language;
            info.Newsletter = user.Newsletter;
            info.IsActive = user.IsActive;
            return info;
        }
    }

    /// <summary>
    /// Credential is the full login-plus-hash string used for lookups. Hash alone is what
    /// OpenSession salts with the nonce.
    /// </summary>
    private sealed class HashedCredential
    {
        public string Credential;
        public string Hash;
    }
}
