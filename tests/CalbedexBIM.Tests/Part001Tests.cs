using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part001Tests
    {
        // FormUploader posts each form request to the box server as XML, file bytes included. The
        // server is not to be had, so a listener on this machine takes the request and answers "ok".
        static string Upload(Action<FormUploader> send, out string path)
        {
            string body = null, requestPath = null;
            Loopback.Serve(context =>
            {
                requestPath = context.Request.Url.AbsolutePath;
                body = Loopback.ReadBody(context);
                Loopback.Reply(context, "<reply status=\"ok\" status_descr=\"\"/>");
            }, url => send(new FormUploader(url)));
            path = requestPath;
            return body;
        }

        [Fact]
        public void FormUploader_posts_a_field_under_its_name_and_value_keys()
        {
            string body = Upload(u => u.SendField("Level", "02"), out string path);

            string request = ResourceStrings.GetString(445973334);
            Assert.Equal("/" + request, path);
            XElement field = XElement.Parse(body).Element(request);
            Assert.Equal("Level", (string)field.Attribute(ResourceStrings.GetString(445973354)));
            Assert.Equal("02", (string)field.Attribute(ResourceStrings.GetString(445973371)));
        }

        [Fact]
        public void FormUploader_sends_a_chunk_with_its_bytes_its_offset_and_the_whole_file_length()
        {
            string body = Upload(u => u.SendFileChunk(Encoding.ASCII.GetBytes("TAIL"), "model.ifc", "file", 2000, 2500), out string path);

            string request = ResourceStrings.GetString(445973296);
            Assert.Equal("/" + request, path);
            // The bytes travel base64-encoded in the request, beside where they belong in the file.
            XElement chunk = XElement.Parse(body).Element(request);
            Assert.Equal("TAIL", Encoding.ASCII.GetString(Convert.FromBase64String((string)chunk.Attribute(ResourceStrings.GetString(445973278)))));
            Assert.Equal("2000", (string)chunk.Attribute(ResourceStrings.GetString(445973199)));
            Assert.Equal("2500", (string)chunk.Attribute(ResourceStrings.GetString(445973202)));
        }

        // AuthService signs in against the user service (SOAP over HTTP through 008's WCF client).
        // The service is not to be had, so a listener on this machine answers each salt request
        // for the login it names with that login's salt and round count, or refuses an unknown one.
        static string WithSaltService(Func<string> signIn, out System.Collections.Generic.List<string> asked)
        {
            var logins = new System.Collections.Generic.List<string>();
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName, result = null;
            try
            {
                Loopback.Serve(context =>
                {
                    string login = Regex.Match(Loopback.ReadBody(context), "<login>([^<]*)</login>").Groups[1].Value;
                    logins.Add(login);
                    string salt = login == "anna" ? "<a:HashCount>3</a:HashCount><a:Result>Success</a:Result><a:Salt>pepper</a:Salt>"
                        : login == "jane" ? "<a:HashCount>2</a:HashCount><a:Result>Success</a:Result><a:Salt>thyme</a:Salt>"
                        : "<a:HashCount>0</a:HashCount><a:Message>no such login</a:Message><a:Result>UnknownUser</a:Result>";
                    Loopback.Reply(context,
                        "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                        "<GetSaltForUserResponse xmlns=\"http://tempuri.org/\"><GetSaltForUserResult xmlns:a=\"http://schemas.datacontract.org/2004/07/NordeBex.ClientLib.UserService\">" +
                        salt + "</GetSaltForUserResult></GetSaltForUserResponse></s:Body></s:Envelope>", "text/xml; charset=utf-8");
                }, url =>
                {
                    Defaults.DefaultPrefix = url;
                    AuthService.SetLogPath("/UserService.svc");
                    result = signIn();
                }, many: true);
                return result;
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
                asked = logins;
            }
        }

        // SHA-256 applied rounds times to the UTF-8 text, in Base64.
        static string Sha(string text, int rounds)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (var sha = SHA256.Create())
                for (int i = 0; i < rounds; i++)
                    bytes = sha.ComputeHash(bytes);
            return Convert.ToBase64String(bytes);
        }

        [Fact]
        public void AuthService_builds_the_credential_from_the_users_salt_without_sending_the_password()
        {
            string credential = WithSaltService(() => AuthService.BuildCredential(" anna ", "secret"), out var asked);

            Assert.Equal(new[] { "anna" }, asked);
            Assert.Equal("anna" + ResourceStrings.GetString(446003274) + Sha(Sha("secretpepper", 3) + "pepper", 1), credential);
        }

        [Fact]
        public void AuthService_hashes_an_acting_login_with_its_own_salt_and_the_users_outer_salt()
        {
            string credential = WithSaltService(() => AuthService.BuildCredential("anna:jane", "secret"), out var asked);

            string separator = ResourceStrings.GetString(446003274);
            Assert.Equal(new[] { "anna", "jane" }, asked);
            Assert.Equal("anna" + separator + "jane" + separator + Sha(Sha("secretthyme", 2) + "pepper", 1), credential);
        }

        [Fact]
        public void AuthService_stops_when_the_service_refuses_the_acting_login()
        {
            var refused = Assert.Throws<UserServiceException>(() => WithSaltService(() => AuthService.BuildCredential("anna ghost", "secret"), out _));

            Assert.Equal("no such login", refused.Message);
        }
    }
}
