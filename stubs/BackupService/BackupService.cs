// Stand-in for the backup service of GardeNex.HttpCilentManager: a small HTTP server on 127.0.0.1
// that stores uploaded files per account token and product (/api/storedb/Add), hands them back
// (/api/storedb/Download) and tells what it holds (/api/storedb/GetStoreInfo). The client names
// the service's own host, so it is reached as an HTTP proxy: it serves requests in proxy form
// ("POST http://host/path") as well as plain ones, whatever the host. Replies are
// "{success:true,data<text>}", the data field last, as the client's AnalysisString reads them.
// The client asks for https: a CONNECT through the proxy gets TLS with the test certificate
// service.pfx (*.backupservice.example), which only a caller that trusts Certificate accepts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Stubs
{
    public sealed class BackupService : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly string storage;
        public readonly string Address;
        public readonly X509Certificate2 Certificate;

        public BackupService(string storageFolder)
        {
            storage = storageFolder;
            Directory.CreateDirectory(storage);
            using (var pfx = typeof(BackupService).Assembly.GetManifestResourceStream("BackupService.service.pfx"))
            using (var bytes = new MemoryStream())
            {
                pfx.CopyTo(bytes);
                Certificate = new X509Certificate2(bytes.ToArray(), "");
            }
            listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => { using (client) try { Serve(client.GetStream()); } catch (Exception) { } });
            }
        }

        void Serve(Stream stream)
        {
            string head = ReadHead(stream);
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] request = lines[0].Split(' ');
            if (request[0] == "CONNECT")
            {
                Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                using (var tls = new SslStream(stream))
                {
                    tls.AuthenticateAsServer(Certificate);
                    Serve(tls);
                }
                return;
            }
            var headers = lines.Skip(1).Where(l => l.Contains(':'))
                .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
            if (headers.TryGetValue("expect", out string expect) && expect.ToLowerInvariant() == "100-continue")
                Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
            byte[] body = new byte[headers.TryGetValue("content-length", out string length) ? long.Parse(length) : 0];
            for (int read = 0; read < body.Length;)
            {
                int n = stream.Read(body, read, body.Length - read);
                if (n <= 0) break;
                read += n;
            }

            var url = new Uri(request[1].StartsWith("/") ? "http://service" + request[1] : request[1]);
            var query = url.Query.TrimStart('?').Split('&').Where(p => p.Length > 0)
                .ToDictionary(p => p.Split('=')[0], p => Uri.UnescapeDataString(p.Contains('=') ? p.Substring(p.IndexOf('=') + 1) : ""));
            query.TryGetValue("auth", out string token);
            query.TryGetValue("productcode", out string product);
            string folder = Path.Combine(storage, Safe(token ?? ""), Safe(product ?? ""));

            if (string.IsNullOrEmpty(token))
                Respond(stream, 401, "{success:false,data}");
            else if (url.AbsolutePath == "/api/storedb/Add")
            {
                var file = ReadUpload(body, headers.TryGetValue("content-type", out string type) ? type : "");
                if (file == null) { Respond(stream, 400, "{success:false,data}"); return; }
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, Safe(file.Item1)), file.Item2);
                Respond(stream, 200, "{success:true,data" + file.Item1 + "}");
            }
            else if (url.AbsolutePath == "/api/storedb/Download")
            {
                query.TryGetValue("filename", out string name);
                string path = Path.Combine(folder, Safe(name ?? ""));
                if (File.Exists(path)) Respond(stream, 200, File.ReadAllBytes(path), "application/octet-stream");
                else Respond(stream, 404, "{success:false,data}");
            }
            else if (url.AbsolutePath == "/api/storedb/GetStoreInfo")
            {
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0];
                long bytes = files.Sum(f => new FileInfo(f).Length);
                Respond(stream, 200, "{success:true,datafiles=" + files.Length + " bytes=" + bytes
                    + " names=" + string.Join("|", files.Select(Path.GetFileName)) + "}");
            }
            else Respond(stream, 404, "{success:false,data}");
        }

        // The file part of a multipart/form-data body: its file name and content.
        static Tuple<string, byte[]> ReadUpload(byte[] body, string contentType)
        {
            int at = contentType.IndexOf("boundary=", StringComparison.Ordinal);
            if (at < 0) return null;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(at + "boundary=".Length).Trim('"'));
            int start = IndexOf(body, boundary, 0);
            if (start < 0) return null;
            int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headEnd < 0) return null;
            string partHead = Encoding.UTF8.GetString(body, start, headEnd - start);
            int nameAt = partHead.IndexOf("filename=\"", StringComparison.Ordinal);
            if (nameAt < 0) return null;
            nameAt += "filename=\"".Length;
            string name = partHead.Substring(nameAt, partHead.IndexOf('"', nameAt) - nameAt);
            int content = headEnd + 4;
            int end = IndexOf(body, Encoding.ASCII.GetBytes("\r\n").Concat(boundary).ToArray(), content);
            if (end < 0) return null;
            return Tuple.Create(name, body.Skip(content).Take(end - content).ToArray());
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        static string Safe(string name)
        {
            return string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '\\' ? '_' : c));
        }

        static string ReadHead(Stream stream)
        {
            var head = new List<byte>();
            while (head.Count < 4 || !(head[head.Count - 4] == '\r' && head[head.Count - 3] == '\n' && head[head.Count - 2] == '\r' && head[head.Count - 1] == '\n'))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                head.Add((byte)b);
            }
            return Encoding.ASCII.GetString(head.ToArray());
        }

        static void Respond(Stream stream, int status, string text)
        {
            Respond(stream, status, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
        }

        static void Respond(Stream stream, int status, byte[] body, string type)
        {
            string reason = status == 200 ? "OK" : status == 401 ? "Unauthorized" : status == 404 ? "Not Found" : "Bad Request";
            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
            Write(stream, body);
        }

        static void Write(Stream stream, byte[] data) { stream.Write(data, 0, data.Length); }

        public void Dispose() { listener.Stop(); }
    }
}
