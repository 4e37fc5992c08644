using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CalbedexBIM.Tests
{
    /// <summary>
    /// The box server and the user service are not to be had: a listener on a free port of this
    /// machine takes the requests that a test's call sends and answers each as the server does.
    /// </summary>
    static class Loopback
    {
        /// <summary>An address on this machine where nothing listens.</summary>
        public static string FreeUrl()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return url;
        }

        /// <summary>Answers one request (or, with many, every request until the call returns).</summary>
        public static void Serve(Action<HttpListenerContext> answer, Action<string> call, bool many = false)
        {
            string url = FreeUrl();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url + "/");
                listener.Start();
                var server = new Thread(() =>
                {
                    try
                    {
                        do answer(listener.GetContext()); while (many);
                    }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true };
                server.Start();
                try
                {
                    call(url);
                }
                finally
                {
                    if (many) listener.Stop();
                    else server.Join(10000);
                }
            }
        }

        public static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public static void Reply(HttpListenerContext context, string text, string type = "text/xml")
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
