using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
    }
}
