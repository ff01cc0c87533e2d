// Stand-in for the resource server: HTTP on loopback; every .png path gets one blank PNG (missing art).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Services
{
    public class ResourceServer : LoopbackServer
    {
        /// <summary>A blank 1x1 PNG image.</summary>
        private static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public string Address
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        protected override void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string path = request.Length > 1 ? request[1].Split('?')[0] : string.Empty;
            bool found = path.EndsWith(".png");
            byte[] body = found ? BlankPng : Encoding.ASCII.GetBytes("not found");
            string head = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: " + (found ? "image/png" : "text/plain") +
                          "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
