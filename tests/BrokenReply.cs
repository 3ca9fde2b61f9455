using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests
{
    /// <summary>A one-time HTTP server on loopback whose reply body breaks off after its first part.</summary>
    static class BrokenReply
    {
        /// <summary>Starts it and gives its address.</summary>
        public static string Serve()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            listener.BeginAcceptTcpClient(ar =>
            {
                using (TcpClient client = listener.EndAcceptTcpClient(ar))
                {
                    client.GetStream().Read(new byte[4096], 0, 4096);
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n4\r\npart\r\nzz\r\n");
                    client.GetStream().Write(reply, 0, reply.Length);
                }
                listener.Stop();
            }, null);
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }
    }
}
