using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part008Tests
    {
        // Sign-in through AuthenticationHelper on 008's user-service client: a listener on this
        // machine answers the salt request, then the session request as the service does.
        static string Soap(string operation, string result) =>
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operation + "Response xmlns=\"http://tempuri.org/\"><" + operation
            + "Result xmlns:a=\"http://schemas.datacontract.org/2004/07/NordeBex.ClientLib.UserService\">" + result + "</" + operation + "Result></" + operation + "Response></s:Body></s:Envelope>";

        static NordeBex.ClientLib.UserService.UserSession SignIn(System.Action<System.Net.HttpListenerContext, string> answerSession)
        {
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName;
            NordeBex.ClientLib.UserService.UserSession session = null;
            try
            {
                Loopback.Serve(context =>
                {
                    string body = Loopback.ReadBody(context);
                    if (context.Request.Headers["SOAPAction"].Contains("GetSaltForUser"))
                        Loopback.Reply(context, Soap("GetSaltForUser", "<a:HashCount>3</a:HashCount><a:Result>Success</a:Result><a:Salt>pepper</a:Salt>"), "text/xml; charset=utf-8");
                    else
                        answerSession(context, body);
                }, url =>
                {
                    Defaults.DefaultPrefix = url;
                    AuthenticationHelper.SetSessionKey("/UserService.svc");
                    session = AuthenticationHelper.SignInWithInputs("anna", new List<NordeBex.ClientLib.UserService.UserAuthenticationInput>
                    {
                        new NordeBex.ClientLib.UserService.UserAuthenticationInput { CodeType = NordeBex.ClientLib.UserService.UserAuthenticationInputTypeEnum.HashedPassword, Code = "secret" }
                    });
                }, many: true);
                return session;
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
            }
        }

        static void Refuse(System.Net.HttpListenerContext context, string code)
        {
            context.Response.StatusCode = 500;
            Loopback.Reply(context, "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode xmlns:c=\"urn:user-service\">c:" + code
                + "</faultcode><faultstring>refused</faultstring></s:Fault></s:Body></s:Envelope>", "text/xml; charset=utf-8");
        }

        [Fact]
        public void Sign_in_sends_the_password_hash_salted_with_the_nonce_and_returns_the_services_session()
        {
            string body = null;
            var session = SignIn((context, request) =>
            {
                body = request;
                Loopback.Reply(context, Soap("CreateSession", "<a:Result>Success</a:Result><a:Value><a:AccessToken>token-7</a:AccessToken></a:Value>"), "text/xml; charset=utf-8");
            });

            Assert.Equal("token-7", session.AccessToken);
            string nonce = Regex.Match(body, "<nonce>([0-9]{6})</nonce>").Groups[1].Value;
            string hash = AuthenticationHelper.HashIterated(AuthenticationHelper.HashIterated("secretpepper", 3) + "pepper", 1);
            Assert.Contains(">" + OtpGenerator.ComputeSaltedHash(hash, nonce) + "</", body);
            Assert.Contains(">anna</", body);
            // The name goes out as a login identity, not as another identity kind.
            Assert.Contains("ValueType>Login</", body);
            Assert.DoesNotContain("secret<", body);
        }

        // The sign-in window and AuthenticationHelper tell a refusal by the service's fault code:
        // the client hands it on as ApiClient.ServiceFaultException, as the box's clients do.
        [Fact]
        public void Sign_in_refusals_become_the_exceptions_their_fault_codes_name()
        {
            Assert.Throws<AuthenticationHelper.RemoteLockedException>(() => SignIn((context, request) => Refuse(context, StringResolver.Decode(344099988))));
            Assert.Throws<AuthenticationHelper.RemoteRejectedException>(() => SignIn((context, request) => Refuse(context, StringResolver.Decode(344099942))));
            Assert.Throws<AuthenticationHelper.RemoteExpiredException>(() => SignIn((context, request) => Refuse(context, StringResolver.Decode(344099976))));

            var other = Assert.Throws<UserServiceException>(() => SignIn((context, request) => Refuse(context, "Busy")));
            Assert.Equal("Busy", Assert.IsType<ApiClient.ServiceFaultException>(other.InnerException).ErrorCode);
            // The refusal keeps the service's own text, which the sign-in window hands to the add-in's error report.
            Assert.Equal("refused", other.Message);
        }

        // The session's login step (AppSession.AuthenticateUser on the AppIdentity that
        // CadExportController creates, 008's client under 002's name) hands the session's access
        // token to the service's LoginWithAuth and reads back the login the service gives.
        [Fact]
        public void The_session_exchanges_its_access_token_for_the_users_login()
        {
            string prefix = Defaults.DefaultPrefix, body = null;
            NordeBex.ClientLib.UserService.ResponseLoginAuthentication login = null;
            try
            {
                Loopback.Serve(context =>
                {
                    body = Loopback.ReadBody(context);
                    Loopback.Reply(context, Soap("LoginWithAuth", "<a:Auth>auth-9</a:Auth><a:Result>Success</a:Result>"), "text/xml; charset=utf-8");
                }, url =>
                {
                    Defaults.DefaultPrefix = url;
                    // (The test project does not reference WCF, the client's base: the call goes by reflection.)
                    object identity = Activator.CreateInstance(typeof(AppIdentity), "Revit Api version: 2021", "/UserService.svc");
                    login = (NordeBex.ClientLib.UserService.ResponseLoginAuthentication)typeof(AppIdentity).GetMethod("Authenticate").Invoke(identity, new object[] { "token-7" });
                });
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
            }

            Assert.Contains(">token-7</", body);
            Assert.Equal("auth-9", login.Auth);
        }
    }
}
