using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using static TalbeZa.SharedCommands.MessageBoxCommands;

[ComVisible(false)]
public struct ClientConfig
{
    /// <summary>
    /// This is a mutable struct. Copying Defaults into a local and changing the copy leaves the
    /// shared value as it was.
    /// </summary>
    public static ClientConfig Defaults;

    private string endpointUrl;
    private string clientSecret;
    private string callbackPath;
    private MessageBoxIcon iconKind;

    private Action closeHandler;
    /// <summary>
    /// Defaults is built once, before the first use of the type. The close handler and the rules
    /// stay null in it.
    /// </summary>
    static ClientConfig()
    {
        ClientConfig defaults;
        defaults = default(ClientConfig);
        defaults.SetEndpointUrl(ResourceStrings.GetString(445983280));
        defaults.SetClientSecret(PathHelper.GetPath(ResourceStrings.GetString(445918838)));
        defaults.SetCallbackPath(string.Empty);
        defaults.SetIconKind(MessageBoxIcon.Information);
        Defaults = defaults;
    }

    public string GetEndpointUrl()
    {
        return endpointUrl;
    }

    public void SetEndpointUrl(string value)
    {
        endpointUrl = value;
    }

    public string GetClientSecret()
    {
        return clientSecret;
    }

    public void SetClientSecret(string value)
    {
        clientSecret = value;
    }

    public string GetCallbackPath()
    {
        return callbackPath;
    }

    public void SetCallbackPath(string value)
    {
        callbackPath = value;
    }

    public MessageBoxIcon GetIconKind()
    {
        return iconKind;
    }

    public void SetIconKind(MessageBoxIcon value)
    {
        iconKind = value;
    }

    public Action GetCloseHandler()
    {
        return closeHandler;
    }

    public void SetCloseHandler(Action value)
    {
        closeHandler = value;
    }

    public MessageBoxHost.ButtonSpec[] GetRules()
    {
        return rules;
    }

    public void SetRules(MessageBoxHost.ButtonSpec[] value)
    {
        rules = value;
    }

    private MessageBoxHost.ButtonSpec[] rules;
}

[BinaryData(new byte[]
{
    0, 1
}
)]
[Kind(1)]
internal sealed class TextLineList : List<NodeValue>
{
    public override string ToString()
    {
        string text = string.Empty;
        foreach (NodeValue value in this)
        {
            // The separator is appended after every item, including the last one. An empty list
            // gives an empty string.
            text = text + value.ToString() + ResourceStrings.GetString(445983091);
        }

        return text;
    }
}

internal sealed class GeometryClipper
{
    public static bool IntersectThreePlanes(Plane first, Plane second, Plane third, out Vector3 point)
    {
        double epsilon = 1E-05;
        point = default(Vector3);
        Vector3 cross = Vector3.Cross(second.GetNormal(), third.GetNormal());
        // Planes are taken as n·p = d. This is Cramer's rule: p = (d1(n2×n3) + d2(n3×n1) +
        // d3(n1×n2)) / (n1·(n2×n3)). A determinant near zero means two planes are parallel or all
        // three share a line, so there is no single point.
        double determinant = Vector3.Dot(first.GetNormal(), cross);
        if (Math.Abs(determinant) <= epsilon)
        {
            return false;
        }

        // The reciprocal is stored so the three terms below multiply instead of divide.
        determinant = 1.0 / determinant;
        point.X = first.Distance * cross.X * determinant;
        point.Y = first.Distance * cross.Y * determinant;
        point.Z = first.Distance * cross.Z * determinant;
        Vector3.Cross(third.GetNormal(), first.GetNormal(), ref cross);
        point.X += second.Distance * cross.X * determinant;
        point.Y += second.Distance * cross.Y * determinant;
        point.Z += second.Distance * cross.Z * determinant;
        Vector3.Cross(first.GetNormal(), second.GetNormal(), ref cross);
        point.X += third.Distance * cross.X * determinant;
        point.Y += third.Distance * cross.Y * determinant;
        point.Z += third.Distance * cross.Z * determinant;
        return true;
    }

    public static bool IntersectLinePlane(Vector3 direction, Vector3 origin, Plane plane, out Vector3 point)
    {
        double denominator = Vector3.Dot(direction, plane.GetNormal());
        if (Math.Abs(denominator) <= 1E-05)
        {
            point = default(Vector3);
            return false;
        }

        // t solves n·(origin + t·direction) = d. The denominator is near zero when the line runs
        // parallel to the plane.
        double t = (plane.Distance - origin.Dot(plane.GetNormal())) / denominator;
        point = origin + direction * t;
        return true;
    }

    /// <summary>
    /// Keeps the part of the polygon where n·p &lt; d and returns its vertices in order. An empty
    /// polygon gives an empty list. Each edge runs from vertex i to the next one, wrapping the last
    /// vertex back to the first.
    /// </summary>
    public static List<Vector3> ClipPolygon(List<Vector3> polygon, Plane plane)
    {
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector3 start = polygon[i];
            Vector3 end = polygon[(i + 1) % polygon.Count];
            Vector3 direction = end - start;
            // With a unit direction, t in IntersectLinePlane is the distance from start along the
            // edge.
            direction.Normalize();
            Vector3 normal = plane.GetNormal();
            double startDistance = normal.Dot(start);
            normal = plane.GetNormal();
            double endDistance = normal.Dot(end);
            if (startDistance < plane.Distance)
            {

                // If both ends are inside, only the end is added, because the start was added as
                // the previous edge's end.
                if (endDistance < plane.Distance)
                {
                    result.Add(end);
                }
                else
                {
                    // The edge is leaving the kept side, so only the crossing point is added.
                    if (IntersectLinePlane(direction, start, plane, out Vector3 intersection))
                    {
                        result.Add(intersection);
                    }
                }
            }
            else
            {
                if (endDistance < plane.Distance)
                {
                    // The edge is entering the kept side, so the crossing point goes in before the
                    // end vertex.
                    if (IntersectLinePlane(direction, start, plane, out Vector3 intersection))
                    {
                        result.Add(intersection);
                    }

                    result.Add(end);
                }
            }
        }

        return result;
    }
}

internal struct IdMask
{
    public static readonly int MaxValue = 268435455;
    internal int Bits;
}

internal sealed partial class AuthService
{
    public static void SetLogPath(string path)
    {
        ServiceHost.LogPath = path;
    }

    public static void RemoveUser(string login)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        client.RemoveUser(login);
    }

    public static void ChangePassword(string login, string password)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        client.ChangePassword(login, password);
    }

    public static string BuildCredential(string login, string password)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return BuildHashedCredential(client, login, password).Credential;
    }

    private static UserInfo LoadUserInfo(ServiceHost2 client, string lookupKey)
    {
        try
        {
            return UserInfo.FromViewUser(client.GetUser(lookupKey).User, lookupKey);
        }
        catch (Exception ex)
        {
            // Three known service error codes become specific exceptions. Every other failure,
            // fault or not, is wrapped in UserServiceException with the original as its inner
            // exception.
            if (ex is RestClient.ServiceFault)
            {
                string errorCode = (ex as RestClient.ServiceFault).ErrorCode;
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

    public static UserInfo LoadUserInfoByLogin(string login, string password)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return LoadUserInfo(client, BuildHashedCredential(client, login, password).Credential);
    }

    public static NordeBex.ClientLib.UserService.UserSessionClaims GetSessionClaims(string session)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return client.GetSessionClaims(session).Value;
    }

    public static NordeBex.ClientLib.UserService.AuthorizeBegin BeginAuthorization(string email)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        NordeBex.ClientLib.UserService.UserIdentity identity = new NordeBex.ClientLib.UserService.UserIdentity();
        identity.Value = email;
        identity.ValueType = NordeBex.ClientLib.UserService.UserIdentityTypeEnum.Email;
        return client.AuthorizeBegin(identity, NordeBex.ClientLib.UserService.AuthenticationMethodReferenceEnum.EmailOneTimePassword, null).Value;
    }

    private static NordeBex.ClientLib.UserService.UserSession OpenSession(ServiceHost2 client, NordeBex.ClientLib.UserService.UserIdentity identity, string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs, string context)
    {
        try
        {
            if (identity == null)
            {

                // Without an identity the login becomes the identity, so at least one
                // authentication input is required. A null list and an empty list are rejected
                // alike.
                if (inputs != null ? !inputs.Any() : true)
                {
                    throw new Exception(ResourceStrings.GetString(446005815));
                }
            }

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
                    if (input.CodeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
                    {
                        // A hashed-password input arrives as the plain password. It is replaced by
                        // the salted hash from BuildHashedCredential before the nonce round.
                        code = BuildHashedCredential(client, login, input.Code).Hash;
                    }

                    // Every code, including the pre-hashed password, is hashed again with the same
                    // nonce that goes with the request. Each session request therefore carries
                    // different values even for the same password.
                    string hashedCode = HashUtil.HashWithNonce(code, nonce);
                    hashedInputs.Add(new NordeBex.ClientLib.UserService.UserAuthenticationInput()
                    {
                        Code = hashedCode,
                        CodeType = input.CodeType
                    }
                    );
                }
            }

            return client.OpenSession(identity, hashedInputs, nonce, null, context).Value;
        }
        catch (Exception ex)
        {
            // The same error mapping is used as in LoadUserInfo, so callers catch the same
            // exception types from both.
            if (ex is RestClient.ServiceFault)
            {
                string errorCode = (ex as RestClient.ServiceFault).ErrorCode;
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

    private static int CreateNonce()
    {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
        {
            generator.GetBytes(bytes);
        }

        // Maps four random bytes onto a six-digit nonce from 100000 to 999999. For example, a raw
        // value of 1234567 gives 1234567 % 900000 = 334567, plus 100000 = 434567.
        return 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 900000);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionForIdentity(NordeBex.ClientLib.UserService.UserIdentity identity)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return OpenSession(client, identity, null, null, null);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionWithInputs(string login, IList<NordeBex.ClientLib.UserService.UserAuthenticationInput> inputs)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return OpenSession(client, null, login, inputs, null);
    }

    public static NordeBex.ClientLib.UserService.UserSession OpenSessionWithCode(string login, string password, NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum codeType, string code)
    {
        // The password already fills the hashed-password slot, so the second code must be of
        // another type.
        if (codeType == NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword)
        {
            throw new Exception(ResourceStrings.GetString(446006755));
        }

        NordeBex.ClientLib.UserService.UserAuthenticationInput[] inputs = new NordeBex.ClientLib.UserService.UserAuthenticationInput[2];
        NordeBex.ClientLib.UserService.UserAuthenticationInput passwordInput = new NordeBex.ClientLib.UserService.UserAuthenticationInput();
        passwordInput.CodeType = NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword;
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
        ServiceHost2 client = ServiceHost.GetClient();
        return OpenSession(client, identity, null, inputs, context);
    }

    public static UserInfo LoadUserInfoByName(string lookupKey)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return LoadUserInfo(client, lookupKey);
    }

    /// <summary>
    /// Returns the text before the first colon. "admin:jane" gives "admin", and a login with no
    /// colon comes back unchanged.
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
    /// Each round hashes the previous 32-byte digest. With zero iterations the result is the Base64
    /// of the UTF-8 input itself, unhashed.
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
        login = login.Trim();
        // A colon would be read as an acting-login separator by BuildHashedCredential, so it is
        // not allowed in a login here.
        if (login.Contains(':'))
        {
            throw new Exception(ResourceStrings.GetString(446006675));
        }

        NordeBex.ClientLib.UserService.ResponseSalt response = ServiceHost.GetClient().GetSalt(login);
        salt = response.Salt;
        // This applies a single salted, iterated round, without the extra salted round that
        // BuildHashedCredential adds.
        return ComputeSaltedHash(password + response.Salt, response.HashCount);
    }

    private static HashedCredential BuildHashedCredential(ServiceHost2 client, string login, string password)
    {
        login = login.Trim();
        string userLogin = login;
        string actingLogin = null;
        // A colon takes precedence over a space as the separator. For "admin:jane", userLogin is
        // "admin" and actingLogin is "jane". A separator at index 0 does not split, so the whole
        // trimmed text is used as the login.
        int separator = login.IndexOf(':');
        if (separator < 0)
        {
            separator = login.IndexOf(' ');
        }

        if (separator > 0)
        {
            userLogin = login.Substring(0, separator);
            actingLogin = login.Substring(separator + 1);
        }

        NordeBex.ClientLib.UserService.ResponseSalt userSalt = client.GetSalt(userLogin);
        string hash, credential;
        if (actingLogin == null)
        {
            // The stored hash is the iterated salted password hash, then salted again and hashed
            // once more. The service can therefore check it against its own copy without receiving
            // the password.
            hash = ComputeSaltedHash(ComputeSaltedHash(password + userSalt.Salt, userSalt.HashCount) + userSalt.Salt, 1);
            credential = userLogin + ResourceStrings.GetString(446003274) + hash;
        }
        else
        {
            NordeBex.ClientLib.UserService.ResponseSalt actingSalt = client.GetSalt(actingLogin);
            // The acting login's salt is checked for an error result before it is used. The user
            // login's salt response is used without this check.
            if (actingSalt.Result != 0)
            {
                throw new UserServiceException(actingSalt.Message, null);
            }

            // When acting for another login, the password is hashed with the acting login's salt
            // and iteration count. The outer round still uses the user login's salt, so both salts
            // must be fetched.
            hash = ComputeSaltedHash(ComputeSaltedHash(password + actingSalt.Salt, actingSalt.HashCount) + userSalt.Salt, 1);
            credential = userLogin + ResourceStrings.GetString(446003274) + actingLogin + ResourceStrings.GetString(446003274) + hash;
        }

        HashedCredential result = new HashedCredential();
        result.Credential = credential;
        result.Hash = hash;
        return result;
    }

    public static NordeBex.ClientLib.UserService.ResponseExternalLogin BeginExternalLogin(string provider, string callback)
    {
        ServiceHost2 client = ServiceHost.GetClient();
        return client.ExternalLogin(provider, callback);
    }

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

    private sealed class HashedCredential
    {
        public string Credential;
        public string Hash;
    }
}

internal sealed class ServiceContainer : EntityFactory
{
    private IDictionary<Type, IObjectSetting> settings;
    public override void Populate<T>(IObjectSetting setting)
    {
        if (settings == null)
        {
            settings = new Dictionary<Type, IObjectSetting>();
        }

        // A later registration for the same type replaces the earlier one.
        settings[typeof(T)] = setting;
    }
    public override T Create<T>()
    {
        T result;
        result = default(T);
        IObjectSetting setting;
        // Create throws unless a setting is registered for T and it yields an object of type T.
        if (settings.TryGetValue(typeof(T), out setting))
        {
            T created = setting.GetObject() as T;
            result = created;
        }

        if (result == null)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(446035099));
        }

        // The object is attached to this container before the caller receives it. Refresh detaches
        // it again.
        result.Attach(this);
        return result;
    }
    public override void Refresh<T>(ref T item)
    {
        // A null item is ignored, so calling Refresh twice on the same variable does nothing the
        // second time.
        if (item == null)
        {
            return;
        }

        // The item is detached first and then handed back to its setting for reuse. If no setting
        // is registered for T, it is only detached.
        item.Detach(this);
        IObjectSetting setting;
        if (settings.TryGetValue(typeof(T), out setting))
        {
            setting.SetObject(item);
        }

        // Clears the caller's reference so the recycled object is not used after it has been
        // returned.
        item = default(T);
    }
}
