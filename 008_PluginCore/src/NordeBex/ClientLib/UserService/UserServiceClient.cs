using System.Collections.Generic;
using System.ServiceModel;

namespace NordeBex.ClientLib.UserService {
    /// <summary>
    /// The user (sign-in) service's contract: the operations the sign-in code calls.
    /// </summary>
    [ServiceContract]
    public interface IUserService {
        [OperationContract]
        ResponseLoginOptions GetLoginOptions(string email);
        [OperationContract]
        ResponseExternalLoginRedirect GetExternalLoginRedirect(string email, string callbackUrl, ExternalLoginUtilLoginResponseTypeEnum responseType);
        [OperationContract]
        ResponseAuth PollExternalLogin(string temporaryToken);
        [OperationContract]
        ResponseExternalLogin ExternalLogin(string email, string callbackUrl);
        [OperationContract]
        ResponseLoginAuthentication LoginWithAuth(string password);
        [OperationContract]
        ResponseUserSession RefreshSession(string sessionToken);
        [OperationContract]
        ResponseSalt GetSaltForUser(string login);
        [OperationContract]
        ResponseUser GetUserDetail(string credential);
        [OperationContract]
        ResponseSessionClaims ValidateSession(string sessionToken);
        [OperationContract]
        ResponseAuthorizeBegin Authorize(UserIdentity identity, AuthenticationMethodReferenceEnum method, string context);
        [OperationContract]
        ResponseUserSession CreateSession(UserIdentity identity, List<UserAuthenticationInput> inputs, string nonce, string resource, string authorizationToken);
        [OperationContract]
        ResponseBoolean DeleteSession(string sessionToken);
        [OperationContract]
        ResponseBoolean ResetPassword(string email, string returnUrl);
        [OperationContract]
        ResponseBoolean ChangePassword(string login, string password);
    }

    /// <summary>
    /// WCF client of the user service over the buffered HTTP binding. The address is the prefix
    /// (scheme and host) followed by the service's name (its path).
    /// </summary>
    public class UserServiceClient : ClientBase<IUserService>, IUserService {
        public UserServiceClient(string prefix, string name)
            : base(ServiceBindings.CreateBufferedHttpBinding(prefix + name), new EndpointAddress(prefix + name)) {
        }

        public ResponseLoginOptions GetLoginOptions(string email) { return Channel.GetLoginOptions(email); }
        public ResponseExternalLoginRedirect GetExternalLoginRedirect(string email, string callbackUrl, ExternalLoginUtilLoginResponseTypeEnum responseType) { return Channel.GetExternalLoginRedirect(email, callbackUrl, responseType); }
        public ResponseAuth PollExternalLogin(string temporaryToken) { return Channel.PollExternalLogin(temporaryToken); }
        public ResponseExternalLogin ExternalLogin(string email, string callbackUrl) { return Channel.ExternalLogin(email, callbackUrl); }
        public ResponseLoginAuthentication LoginWithAuth(string password) { return Channel.LoginWithAuth(password); }
        public ResponseUserSession RefreshSession(string sessionToken) { return Channel.RefreshSession(sessionToken); }
        public ResponseSalt GetSaltForUser(string login) { return Channel.GetSaltForUser(login); }
        public ResponseUser GetUserDetail(string credential) { return Channel.GetUserDetail(credential); }
        public ResponseSessionClaims ValidateSession(string sessionToken) { return Channel.ValidateSession(sessionToken); }
        public ResponseAuthorizeBegin Authorize(UserIdentity identity, AuthenticationMethodReferenceEnum method, string context) { return Channel.Authorize(identity, method, context); }
        public ResponseUserSession CreateSession(UserIdentity identity, List<UserAuthenticationInput> inputs, string nonce, string resource, string authorizationToken) { return Channel.CreateSession(identity, inputs, nonce, resource, authorizationToken); }
        public ResponseBoolean DeleteSession(string sessionToken) { return Channel.DeleteSession(sessionToken); }
        public ResponseBoolean ResetPassword(string email, string returnUrl) { return Channel.ResetPassword(email, returnUrl); }
        public ResponseBoolean ChangePassword(string login, string password) { return Channel.ChangePassword(login, password); }
    }
}
