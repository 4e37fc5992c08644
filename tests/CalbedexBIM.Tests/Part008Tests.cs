using System;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part008Tests
    {
        [Fact]
        public void StringCipher_decrypts_in_a_new_instance_what_another_encrypted()
        {
            byte[] secret = new StringCipher().EncryptToBytes("user-reference-42");

            Assert.NotEqual("user-reference-42", System.Text.Encoding.UTF8.GetString(secret));
            Assert.Equal("user-reference-42", new StringCipher().DecryptFromBytes(secret));
        }

        [Fact]
        public void StringCipher_rejects_an_empty_digit_string()
        {
            Assert.ThrowsAny<Exception>(() => new StringCipher().Decrypt(""));
        }

        [Fact]
        public void StringCipher_reads_a_stored_digit_string_three_digits_a_byte_and_rejects_a_group_above_255()
        {
            Assert.Equal(new byte[] { 65, 7, 255 }, new StringCipher().ParseBytes("065007255"));
            Assert.Throws<OverflowException>(() => new StringCipher().ParseBytes("065256"));
        }

        [Fact]
        public void Stencil_sum_sweeps_a_square_along_an_open_path_into_one_rectangle()
        {
            var square = new Clipper2Lib.Path64 { new Clipper2Lib.Point64(-1, -1), new Clipper2Lib.Point64(1, -1), new Clipper2Lib.Point64(1, 1), new Clipper2Lib.Point64(-1, 1) };
            var path = new Clipper2Lib.Path64 { new Clipper2Lib.Point64(0, 0), new Clipper2Lib.Point64(10, 0) };

            var open = Stencil.Sum(square, path, false);
            var closed = Stencil.Difference(square, path, true);

            var outline = Assert.Single(open);
            Assert.Equal(24.0, System.Math.Abs(Clipper2Lib.Clipper.Area(outline)));
            Assert.Equal(24.0, System.Math.Abs(Clipper2Lib.Clipper.Area(Assert.Single(closed))));
        }

        [Fact]
        public void Defaults_user_service_client_asks_the_service_for_a_login_salt_over_soap()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string action = null, request = null;
            var service = System.Threading.Tasks.Task.Run(() =>
            {
                var context = listener.GetContext();
                action = context.Request.Headers["SOAPAction"];
                request = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] reply = System.Text.Encoding.UTF8.GetBytes(
                    "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                    "<GetSaltForUserResponse xmlns=\"http://tempuri.org/\"><GetSaltForUserResult xmlns:a=\"http://schemas.datacontract.org/2004/07/NordeBex.ClientLib.UserService\">" +
                    "<a:HashCount>3</a:HashCount><a:Salt>pepper</a:Salt></GetSaltForUserResult></GetSaltForUserResponse></s:Body></s:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });
            string prefix = Defaults.DefaultPrefix, name = Defaults.DefaultName;
            try
            {
                Defaults.DefaultPrefix = "http://127.0.0.1:" + port;
                Defaults.DefaultName = "/UserService.svc";

                // Through reflection: the client's base class is WCF's, which this test project does not reference.
                object client = typeof(Defaults).GetMethod("CreateSettingsKey").Invoke(null, null);
                var salt = (NordeBex.ClientLib.UserService.ResponseSalt)client.GetType().GetMethod("GetSaltForUser").Invoke(client, new object[] { "anna" });

                service.Wait(5000);
                Assert.Equal("\"http://tempuri.org/IUserService/GetSaltForUser\"", action);
                Assert.Contains(">anna<", request);
                Assert.Equal("pepper", salt.Salt);
                Assert.Equal(3, salt.HashCount);
            }
            finally
            {
                Defaults.DefaultPrefix = prefix;
                Defaults.DefaultName = name;
                listener.Close();
            }
        }
    }
}
