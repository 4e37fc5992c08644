using System;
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

        // The sign-in code catches what the box's clients throw: a refusal as ApiClient.ServiceFaultException
        // with the fault's code, a failed exchange as ApiClient.ApiTransportException.
        T Call<T>(Func<IUserService, T> operation) {
            try {
                return operation(Channel);
            } catch (FaultException fault) {
                throw new ApiClient.ServiceFaultException(fault.Code.Name, fault.Message, null, Endpoint.Address.ToString());
            } catch (CommunicationException failure) {
                throw new ApiClient.ApiTransportException(failure.Message, failure, Endpoint.Address.ToString());
            }
        }

        public ResponseLoginOptions GetLoginOptions(string email) { return Call(c => c.GetLoginOptions(email)); }
        public ResponseExternalLoginRedirect GetExternalLoginRedirect(string email, string callbackUrl, ExternalLoginUtilLoginResponseTypeEnum responseType) { return Call(c => c.GetExternalLoginRedirect(email, callbackUrl, responseType)); }
        public ResponseAuth PollExternalLogin(string temporaryToken) { return Call(c => c.PollExternalLogin(temporaryToken)); }
        public ResponseExternalLogin ExternalLogin(string email, string callbackUrl) { return Call(c => c.ExternalLogin(email, callbackUrl)); }
        public ResponseLoginAuthentication LoginWithAuth(string password) { return Call(c => c.LoginWithAuth(password)); }
        public ResponseUserSession RefreshSession(string sessionToken) { return Call(c => c.RefreshSession(sessionToken)); }
        public ResponseSalt GetSaltForUser(string login) { return Call(c => c.GetSaltForUser(login)); }
        public ResponseUser GetUserDetail(string credential) { return Call(c => c.GetUserDetail(credential)); }
        public ResponseSessionClaims ValidateSession(string sessionToken) { return Call(c => c.ValidateSession(sessionToken)); }
        public ResponseAuthorizeBegin Authorize(UserIdentity identity, AuthenticationMethodReferenceEnum method, string context) { return Call(c => c.Authorize(identity, method, context)); }
        public ResponseUserSession CreateSession(UserIdentity identity, List<UserAuthenticationInput> inputs, string nonce, string resource, string authorizationToken) { return Call(c => c.CreateSession(identity, inputs, nonce, resource, authorizationToken)); }
        public ResponseBoolean DeleteSession(string sessionToken) { return Call(c => c.DeleteSession(sessionToken)); }
        public ResponseBoolean ChangePassword(string login, string password) { return Call(c => c.ChangePassword(login, password)); }
    }
}
