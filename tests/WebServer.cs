/*
 * A local HTTP server for tests that listens on a loopback port the system picks. A background
 * thread serves one connection at a time. For each one it reads the request line and skips the
 * headers. It turns a relative target into an absolute address on Url, records it in Requests,
 * then writes the answer function's bytes as a 200, or a 404 for null. Dispose stops the listener,
 * so the blocked accept throws and the catch ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MapTiles.Tests
{
    /// <summary>
    /// A local web server for the tests, asked directly or as a WebClient's proxy (then with the
    /// full address in the request line). The answer function gets the address; null is a 404.
    /// </summary>
    sealed class WebServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Url reads the chosen one back from
        /// LocalEndpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Func<Uri, byte[]> answer;
        public readonly List<string> Requests = new List<string>();

        public WebServer(Func<Uri, byte[]> answer)
        {
            this.answer = answer;
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
        }

        /// <summary>
        /// A WebClient that sends every request here.
        /// </summary>
        public WebClient Client()
        {
            WebClient wc = new WebClient();
            wc.Proxy = new WebProxy(Url);
            return wc;
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        // The second field is the target: a full address when sent through a
                        // proxy, a path such as /x when asked directly.
                        string target = reader.ReadLine().Split(' ')[1];
                        // Header lines are skipped up to the blank line, and Host is ignored, so
                        // relative targets always get this server's address.
                        while (reader.ReadLine() != "") { }
                        // Url ends with '/' and the path starts with one, so trimming avoids a
                        // double slash.
                        Uri uri = new Uri(target.StartsWith("http") ? target : Url.TrimEnd('/') + target);
                        lock (Requests) Requests.Add(uri.ToString());
                        byte[] body = answer(uri);
                        byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + (body == null ? 0 : body.Length) + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        if (body != null)
                            stream.Write(body, 0, body.Length);
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
