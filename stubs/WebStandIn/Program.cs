// Web stand-in: a small local replacement for the web servers that MapTiles asks and this machine
// cannot reach (map tile servers, the IP page of the TOS check, the update file, the Toporama
// mapserv). Start it, then start MapTiles with http_proxy=http://127.0.0.1:<port>, so that every
// request of the program's WebClient comes here with the full address in its request line.
// Tiles are drawn for each request; nothing is canned.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace WebStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Web stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(state => Serve((TcpClient)state), client);
            }
        }

        /// <summary>
        /// Reads one request (a proxy's absolute address or a path with a Host header) and
        /// writes its answer, then closes the connection.
        /// </summary>
        static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                if (requestLine == null)
                    return;
                string host = "localhost";
                string header;
                while ((header = reader.ReadLine()) != null && header != "")
                {
                    if (header.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        host = header.Substring(5).Trim();
                }
                string target = requestLine.Split(' ')[1];
                Uri uri = target.StartsWith("http") ? new Uri(target) : new Uri("http://" + host + target);
                Console.WriteLine(requestLine);

                string status = "200 OK";
                string type = "image/png";
                byte[] body;
                if (uri.Host == "www.whatismyip.com")
                {
                    string caller = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    type = "text/html";
                    body = Encoding.ASCII.GetBytes("<HTML><HEAD><TITLE>Your IP Address Is " + caller + "</TITLE></HEAD><BODY></BODY></HTML>");
                }
                else if (uri.AbsolutePath.EndsWith(".txt"))
                {
                    string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files", uri.Host + uri.AbsolutePath);
                    type = "text/plain";
                    if (File.Exists(file))
                    {
                        body = File.ReadAllBytes(file);
                    }
                    else
                    {
                        status = "404 Not Found";
                        body = Encoding.ASCII.GetBytes("Not found");
                    }
                }
                else if (uri.AbsolutePath == "/cgi-bin/mapserv")
                {
                    // mapURL.Toporama reads the address from the second '/' after "image" to three
                    // characters past the next '.', so the numbers keep no dots.
                    var query = HttpUtility.ParseQueryString(uri.Query);
                    string image = "toporama_scale_" + query["scale"] + "_mapxy_" + query["mapxy"].Replace(' ', '_').Replace('.', ',') + ".png";
                    type = "text/html";
                    body = Encoding.ASCII.GetBytes("<HTML><BODY><IMG NAME=\"mapimage\" SRC=\"/tmp/" + image + "\"></BODY></HTML>");
                }
                else
                {
                    body = DrawTile(uri);
                }

                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// A 256x256 PNG with the host, the path and the query of the request written on a
        /// background whose colour follows the address.
        /// </summary>
        static byte[] DrawTile(Uri uri)
        {
            string address = uri.Host + "\n" + HttpUtility.UrlDecode(uri.AbsolutePath) + "\n" + HttpUtility.UrlDecode(uri.Query);
            int hash = address.GetHashCode();
            using (Bitmap tile = new Bitmap(256, 256))
            using (Graphics g = Graphics.FromImage(tile))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.FromArgb(255, 160 + (hash & 63), 160 + ((hash >> 6) & 63), 160 + ((hash >> 12) & 63)));
                g.DrawRectangle(Pens.Gray, 0, 0, 255, 255);
                g.DrawString(address, font, Brushes.Black, new RectangleF(4, 4, 248, 248));
                tile.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }
    }
}
