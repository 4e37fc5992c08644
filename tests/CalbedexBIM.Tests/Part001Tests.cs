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
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string url = "http://127.0.0.1:" + port;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url + "/");
                listener.Start();
                string body = null, requestPath = null;
                var server = new Thread(() =>
                {
                    var context = listener.GetContext();
                    requestPath = context.Request.Url.AbsolutePath;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes("<reply status=\"ok\" status_descr=\"\"/>");
                    context.Response.ContentType = "text/xml";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }) { IsBackground = true };
                server.Start();
                try
                {
                    send(new FormUploader(url));
                }
                finally
                {
                    server.Join(10000);
                }
                path = requestPath;
                return body;
            }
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
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var logins = new System.Collections.Generic.List<string>();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var service = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                        string login = Regex.Match(request, "<login>([^<]*)</login>").Groups[1].Value;
                        logins.Add(login);
                        string salt = login == "anna" ? "<a:HashCount>3</a:HashCount><a:Result>Success</a:Result><a:Salt>pepper</a:Salt>"
                            : login == "jane" ? "<a:HashCount>2</a:HashCount><a:Result>Success</a:Result><a:Salt>thyme</a:Salt>"
                            : "<a:HashCount>0</a:HashCount><a:Message>no such login</a:Message><a:Result>UnknownUser</a:Result>";
                        byte[] reply = Encoding.UTF8.GetBytes(
                            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                            "<GetSaltForUserResponse xmlns=\"http://tempuri.org/\"><GetSaltForUserResult xmlns:a=\"http://schemas.datacontract.org/2004/07/NordeBex.ClientLib.UserService\">" +
                            salt + "</GetSaltForUserResult></GetSaltForUserResponse></s:Body></s:Envelope>");
                        context.Response.ContentType = "text/xml; charset=utf-8";
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true };
            service.Start();
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName;
            try
            {
                Defaults.DefaultPrefix = "http://127.0.0.1:" + port;
                AuthService.SetLogPath("/UserService.svc");
                return signIn();
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
                listener.Close();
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
