using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using NordeBex.ClientLib.UserService;
using Xunit;

namespace CalbedexBIM.Tests
{
    /// <summary>
    /// Mono cannot run code that names a class whose fields need WPF (AppSession keeps the login
    /// window's LoginEventArgs; the comments pane keeps its WPF pane host) in the state a first
    /// use leaves it in: the add-in's types must have been enumerated once, as the add-in's own
    /// Settings.Instance does when it first runs, and the comments pane's failure must be on
    /// record before OnStartup, which names the pane, is compiled. Both are done here when the
    /// tests load, so that no test's outcome depends on which test runs first.
    /// </summary>
    static class MonoTypeLoad
    {
        [ModuleInitializer]
        internal static void EnumerateAddInTypes()
        {
            try
            {
                typeof(CadProgramRegistry).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
            }
            try
            {
                RuntimeHelpers.RunClassConstructor(typeof(CommentsPaneApplication).TypeHandle);
            }
            catch (TypeLoadException)
            {
            }
        }
    }

    public class StartTests
    {
        // The start: App refuses the products it does not support before it registers anything.
        [Fact]
        public void OnStartup_refuses_an_unsupported_product()
        {
            foreach (ProductType product in new[] { ProductType.Unknown, ProductType.Monitor })
            {
                var ui = new UIControlledApplication(RevitSession.Product(product), new AddInId(Guid.NewGuid(), "CalbedexBIM"));

                Assert.Equal(Result.Failed, new Calbedex.Plugins.Revit.App().OnStartup(ui));
                Assert.Empty(ui.Tabs);
                Assert.Empty(ui.Panels);
            }
        }

        // The box server's XML replies (status, status_descr): the session's RPC client turns the
        // two refusals it knows into typed exceptions and leaves the rest to ApiClient. The server
        // is not to be had, so a listener on this machine answers as it does.
        static void Serve(string status, string description, Action<string> call) =>
            Serve("<reply status=\"" + status + "\" status_descr=\"" + description + "\"/>", call);

        // Answers one request with reply and gives back the path it was sent to.
        internal static string Serve(string reply, Action<string> call)
        {
            string path = null;
            Loopback.Serve(context =>
            {
                path = context.Request.Url.AbsolutePath;
                Loopback.ReadBody(context);
                Loopback.Reply(context, reply);
            }, call);
            return path;
        }

        static void ReadProjectSetting(string url) =>
            new TypeNameBinder("token", 7, url, PluginCore.RPC.CADProgramEnum.Revit).GetProjectSetting("user-guid");

        [Fact]
        public void Session_client_turns_the_servers_refusals_into_typed_exceptions()
        {
            var expired = Assert.Throws<TypeNameBinder.AuthenticationException>(() =>
                Serve(StringResolver.Decode(344089488), "session expired", ReadProjectSetting));
            Assert.Equal("session expired", expired.Message);

            Assert.Throws<TypeNameBinder.AuthException>(() =>
                Serve("denied", StringResolver.Decode(344119115), ReadProjectSetting));

            var other = Assert.Throws<ApiClient.ServiceFaultException>(() => Serve("denied", "no rights", ReadProjectSetting));
            Assert.Equal("denied", other.ErrorCode);
            Assert.Equal("no rights", other.Message);
            Assert.StartsWith("http://127.0.0.1:", other.RequestUrl);
        }
    }

    public class StartCommentsTests
    {
        // A comment's camera goes to the box in site metres (the survey point's offset and angle
        // applied) and comes back into the model through the inverse transform.
        [Fact]
        public void Site_transform_of_a_comment_camera_round_trips()
        {
            var position = new ProjectPosition(120.0, -45.0, 8.0, 0.4);
            var point = new XYZ(10.0, 20.0, 3.0);

            // Model feet at the survey point become site metres: east, up and south.
            var atSurveyPoint = ViewExporter.ToSitePoint(XYZ.Zero, new ProjectPosition(120.0, -45.0, 8.0, 0.0));
            Assert.Equal(120.0 * 0.3048, atSurveyPoint.X, 9);
            Assert.Equal(8.0 * 0.3048, atSurveyPoint.Y, 9);
            Assert.Equal(45.0 * 0.3048, atSurveyPoint.Z, 9);

            var site = ViewExporter.ToSitePoint(point, position);
            var back = ViewExporter.ApplySiteTransform(site, position);
            Assert.Equal(point.X, back.X, 6);
            Assert.Equal(point.Y, back.Y, 6);
            Assert.Equal(point.Z, back.Z, 6);

            var direction = new XYZ(0.6, 0.8, 0.0);
            var turned = ViewExporter.UnrotateVector(ViewExporter.ToRotatedVector(direction, position.Angle), position.Angle);
            Assert.Equal(direction.X, turned.X, 9);
            Assert.Equal(direction.Y, turned.Y, 9);
            Assert.Equal(direction.Z, turned.Z, 9);
        }
    }

    // The sign-in service's address is a static setting (Defaults) that other tests set too, so
    // these tests run alone.
    [CollectionDefinition("Sign-in service address", DisableParallelization = true)]
    public class SignInServiceAddress
    {
    }

    [Collection("Sign-in service address")]
    public class StartSignInTests
    {
        // Sign-in (AuthenticationHelper.SignInWithInputs, as the login window calls it) salts the
        // password against the user service (SOAP over HTTP through 008's WCF client). The service
        // is not to be had, so a listener on this machine answers each salt request for the login
        // it names with that login's salt and round count, or refuses an unknown one, and answers
        // the session request with a session.
        static UserSession SignIn(string login, out List<string> asked, out string sessionRequest)
        {
            var logins = new List<string>();
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName, request = null;
            UserSession session = null;
            try
            {
                Loopback.Serve(context =>
                {
                    string body = Loopback.ReadBody(context);
                    string operation = "CreateSession", result = "<a:Result>Success</a:Result><a:Value><a:AccessToken>token-7</a:AccessToken></a:Value>";
                    if (context.Request.Headers["SOAPAction"].Contains("GetSaltForUser"))
                    {
                        string user = System.Text.RegularExpressions.Regex.Match(body, "<login>([^<]*)</login>").Groups[1].Value;
                        logins.Add(user);
                        operation = "GetSaltForUser";
                        result = user == "anna" ? "<a:HashCount>3</a:HashCount><a:Result>Success</a:Result><a:Salt>pepper</a:Salt>"
                            : user == "jane" ? "<a:HashCount>2</a:HashCount><a:Result>Success</a:Result><a:Salt>thyme</a:Salt>"
                            : "<a:HashCount>0</a:HashCount><a:Message>no such login</a:Message><a:Result>UnknownUser</a:Result>";
                    }
                    else
                    {
                        request = body;
                    }
                    Loopback.Reply(context,
                        "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                        "<" + operation + "Response xmlns=\"http://tempuri.org/\"><" + operation + "Result xmlns:a=\"http://schemas.datacontract.org/2004/07/NordeBex.ClientLib.UserService\">" +
                        result + "</" + operation + "Result></" + operation + "Response></s:Body></s:Envelope>", "text/xml; charset=utf-8");
                }, url =>
                {
                    Defaults.DefaultPrefix = url;
                    AuthenticationHelper.SetSessionKey("/UserService.svc");
                    session = AuthenticationHelper.SignInWithInputs(login, new List<UserAuthenticationInput>
                    {
                        new UserAuthenticationInput { CodeType = UserAuthenticationInputTypeEnum.HashedPassword, Code = "secret" }
                    });
                }, many: true);
                return session;
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
                asked = logins;
                sessionRequest = request;
            }
        }

        // SHA-256 applied rounds times to the UTF-8 text, in Base64.
        static string Sha(string text, int rounds)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (var sha = System.Security.Cryptography.SHA256.Create())
                for (int i = 0; i < rounds; i++)
                    bytes = sha.ComputeHash(bytes);
            return Convert.ToBase64String(bytes);
        }

        // A login "user:database" (or "user database") hashes the password with the database's
        // salt inside and the user's salt outside, then hashes that once more behind the sign-in's
        // nonce; a database that the service does not know stops the sign-in with the service's
        // message.
        [Fact]
        public void Sign_in_with_a_database_login_hashes_with_both_salts_and_stops_at_an_unknown_one()
        {
            var session = SignIn(" anna:jane ", out var asked, out string request);

            Assert.Equal("token-7", session.AccessToken);
            Assert.Equal(new[] { "anna", "jane" }, asked);
            string nonce = System.Text.RegularExpressions.Regex.Match(request, "<nonce>([0-9]{6})</nonce>").Groups[1].Value;
            Assert.Contains(">" + Sha(nonce + Sha(Sha("secretthyme", 2) + "pepper", 1), 1) + "</", request);

            var refused = Assert.Throws<UserServiceException>(() => SignIn("anna ghost", out asked, out request));
            Assert.Equal("no such login", refused.Message);
            Assert.Equal(new[] { "anna", "ghost" }, asked);
            Assert.Null(request);
        }

        // Once the session is connected it hands the texts of the add-in to the box: a text is
        // asked for by its key, once, through the session's RPC client and then kept. The texts
        // are a static catalog that other tests read, so this test runs alone.
        [Fact]
        public void Session_texts_come_from_the_box_once()
        {
            try
            {
                string text = null, again = null;
                var asked = new List<string>();
                Loopback.Serve(context =>
                {
                    asked.Add(Loopback.ReadBody(context));
                    Loopback.Reply(context, "<reply status=\"ok\" status_descr=\"\"><Editor.Models.CL Key=\"greeting\" Value=\"Hej\"/></reply>");
                }, url =>
                {
                    Handlers.RegisterHandlers("token", new TypeNameBinder("token", 7, url, PluginCore.RPC.CADProgramEnum.Revit), true);
                    text = SettingsCatalog.Translate("greeting");
                    // A module's start registers the handlers again, unforced: the text is kept.
                    Handlers.RegisterHandlers("token", new TypeNameBinder("token", 7, url, PluginCore.RPC.CADProgramEnum.Revit), false);
                    again = SettingsCatalog.Translate("greeting");
                }, many: true);
                Assert.Contains("inputClientId=\"greeting\"", Assert.Single(asked));
                Assert.Equal("Hej", text);
                Assert.Equal("Hej", again);
            }
            finally
            {
                SettingsCatalog.Initialize(null, string.Empty, null, null, true);
            }
        }

        // Sign-in (AuthenticationHelper on the user service's client): it never yields a session
        // that the service did not give. The service can't be had here: its address points at a
        // port of this machine where nothing listens.
        [Fact]
        public void Sign_in_is_refused_without_credentials_a_valid_login_or_the_service()
        {
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName;
            Defaults.DefaultPrefix = Loopback.FreeUrl() + "/";
            AuthenticationHelper.SetSessionKey("UserService.svc");
            try
            {
                // No identity and no inputs: refused before the service is asked.
                var noInputs = Assert.Throws<UserServiceException>(() => AuthenticationHelper.SignInWithInputs("anna", new List<UserAuthenticationInput>()));
                Assert.NotNull(noInputs.InnerException);
                Assert.IsNotType<UserServiceException>(noInputs.InnerException);

                // A password that can't be salted because the service does not answer: the client's
                // transport failure, which the sign-in window reports.
                var unreachable = Assert.Throws<UserServiceException>(() => AuthenticationHelper.SignInWithInputs("anna",
                    new List<UserAuthenticationInput> { new UserAuthenticationInput { CodeType = UserAuthenticationInputTypeEnum.HashedPassword, Code = "secret" } }));
                Assert.IsType<ApiClient.ApiTransportException>(unreachable.InnerException);
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The C# compiler's module-initializer marker, which .NET Framework does not ship.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
