// The picture server's and object store's plain stand-in. On 127.0.0.1 it gives a role a storage token
// (GET /sts?roleId=...) and keeps the objects in a folder, one file each at <folder>/<bucket>/<key>: list (GET /?prefix=),
// put (PUT with the bytes), copy (PUT with x-oss-copy-source), get (a key ending "@50p" gives the picture at half size) and
// delete. An object request must be signed, as the store checks it, with a token it gave out that is still valid; a token
// writes only below its role's keys ("<roleId>/...") and reads every key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace PictureServer
{
    public class Server
    {
        private class Token
        {
            public string Secret, SecurityToken;
            public ulong RoleId;
            public DateTime Expires;
        }

        private class Reply
        {
            public int Status = 200;
            public string Type = "application/octet-stream";
            public byte[] Body = new byte[0];
        }

        public static TimeSpan TokenLife = TimeSpan.FromHours(1);

        private readonly TcpListener m_Listener;
        private readonly string m_Folder, m_Bucket;
        private readonly Dictionary<string, Token> m_Tokens = new Dictionary<string, Token>();

        public Server(int port, string folder, string bucket)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Folder = folder;
            m_Bucket = bucket;
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        /// <summary>The address the game is handed: the token is asked at "sts?...", the objects lie below it.</summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        /// <summary>
        /// One HTTP request a connection: its line, its headers (the first of a repeated one counts: the game sends Host
        /// twice) and the body its Content-Length gives; the answer closes the connection.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                        {
                            headers.TryAdd(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                        }
                    }
                    byte[] body = new byte[int.Parse(Header(headers, "Content-Length", "0"))];
                    for (int read = 0, n; read < body.Length; read += n)
                    {
                        if ((n = stream.Read(body, read, body.Length - read)) == 0)
                        {
                            throw new EndOfStreamException();
                        }
                    }
                    Reply reply;
                    lock (m_Tokens)
                    {
                        reply = Handle(request[0], request[1], headers, body);
                    }
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Status + " " + (HttpStatusCode)reply.Status + "\r\nContent-Type: " + reply.Type
                        + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(reply.Body);
                }
                catch (Exception e)
                {
                    Console.WriteLine("PictureServer: " + e.Message);
                }
            }
        }

        private Reply Handle(string method, string target, Dictionary<string, string> headers, byte[] body)
        {
            int q = target.IndexOf('?');
            string key = Uri.UnescapeDataString((q < 0 ? target : target.Substring(0, q)).TrimStart('/'));
            Dictionary<string, string> query = (q < 0 ? string.Empty : target.Substring(q + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty);
            if (method == "GET" && key == "sts")
            {
                return IssueToken(query);
            }
            Token token = Check(method, key, headers);
            if (token == null)
            {
                return Error(403, "SignatureDoesNotMatch");
            }
            if (method == "GET")
            {
                // Lists every matching key in one answer, with no paging, no delimiter and no
                // fields beyond key and size, where the object store pages a long listing and can
                // group keys by a delimiter.
                return key.Length == 0 ? List(Header(query, "prefix", string.Empty)) : Get(key);
            }
            if (!key.StartsWith(token.RoleId + "/", StringComparison.Ordinal))
            {
                return Error(403, "AccessDenied");
            }
            if (method == "PUT")
            {
                string source;
                if (headers.TryGetValue("x-oss-copy-source", out source))
                {
                    source = source.Substring(m_Bucket.Length + 2);
                    if (!File.Exists(PathOf(source)))
                    {
                        return Error(404, "NoSuchKey");
                    }
                    body = File.ReadAllBytes(PathOf(source));
                }
                Directory.CreateDirectory(Path.GetDirectoryName(PathOf(key)));
                File.WriteAllBytes(PathOf(key), body);
                // A put or a copy answers with an empty 200 and no ETag, where the object store
                // returns the object's ETag and, for a copy, an XML result.
                return new Reply();
            }
            if (method == "DELETE")
            {
                if (File.Exists(PathOf(key)))
                {
                    File.Delete(PathOf(key));
                }
                return new Reply { Status = 204 };
            }
            return Error(405, "MethodNotAllowed");
        }

        /// <summary>
        /// The token's fields as the game reads them; the object store is this server too.
        /// </summary>
        private Reply IssueToken(Dictionary<string, string> query)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            ulong roleId;
            if (!ulong.TryParse(Header(query, "roleId", string.Empty), out roleId))
            {
                answer["errCode"] = "ParamError";
                answer["Status"] = 400;
            }
            else
            {
                Token token = new Token { Secret = NewId(), SecurityToken = NewId(), RoleId = roleId, Expires = DateTime.UtcNow + TokenLife };
                string accessKeyId = NewId();
                m_Tokens[accessKeyId] = token;
                answer["errCode"] = "Succeed";
                answer["Status"] = 200;
                answer["AccessKeyId"] = accessKeyId;
                answer["AccessKeySecret"] = token.Secret;
                answer["SecurityToken"] = token.SecurityToken;
                answer["Expiration"] = token.Expires.ToString("yyyy-MM-ddTHH:mm:ssZ");
                answer["BucketName"] = m_Bucket;
                answer["CallbackUrl"] = string.Empty;
                answer["OssProxy"] = Url.TrimEnd('/');
                answer["ImgProxy"] = Url.TrimEnd('/');
            }
            return new Reply { Type = "application/json", Body = JsonSerializer.SerializeToUtf8Bytes(answer) };
        }

        /// <summary>
        /// The token the request is signed with: "Authorization: OSS id:signature", the signature the HMAC-SHA1 of the
        /// method, Content-MD5, Content-Type, Date, the x-oss- headers in order and "/bucket/key"; null when it doesn't hold.
        /// </summary>
        private Token Check(string method, string key, Dictionary<string, string> headers)
        {
            string authorization = Header(headers, "Authorization", string.Empty);
            int colon = authorization.IndexOf(':');
            Token token;
            if (!authorization.StartsWith("OSS ") || colon < 0 || !m_Tokens.TryGetValue(authorization.Substring(4, colon - 4), out token)
                || token.Expires < DateTime.UtcNow || Header(headers, "x-oss-security-token", null) != token.SecurityToken)
            {
                return null;
            }
            // Date is signed but its age is never checked, and Content-MD5 is never compared with
            // the body, while the object store refuses a request whose time is too far off or
            // whose digest does not match.
            StringBuilder canonical = new StringBuilder(method + "\n" + Header(headers, "Content-MD5", string.Empty) + "\n"
                + Header(headers, "Content-Type", string.Empty) + "\n" + Header(headers, "Date", string.Empty) + "\n");
            foreach (KeyValuePair<string, string> header in headers.Where(h => h.Key.StartsWith("x-oss-", StringComparison.OrdinalIgnoreCase))
                .OrderBy(h => h.Key.ToLowerInvariant(), StringComparer.Ordinal))
            {
                canonical.Append(header.Key.ToLowerInvariant() + ":" + header.Value + "\n");
            }
            canonical.Append("/" + m_Bucket + "/" + key);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(token.Secret)))
            {
                string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(canonical.ToString())));
                return signature == authorization.Substring(colon + 1) ? token : null;
            }
        }

        private Reply List(string prefix)
        {
            string root = Path.Combine(m_Folder, m_Bucket);
            IEnumerable<string> keys = !Directory.Exists(root) ? Enumerable.Empty<string>() : Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(root, f).Replace(Path.DirectorySeparatorChar, '/'))
                .Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(k => k, StringComparer.Ordinal);
            XElement result = new XElement("ListBucketResult", new XElement("Name", m_Bucket), new XElement("Prefix", prefix),
                keys.Select(k => new XElement("Contents", new XElement("Key", k), new XElement("Size", new FileInfo(PathOf(k)).Length))));
            return new Reply { Type = "application/xml", Body = Encoding.UTF8.GetBytes(result.ToString(SaveOptions.DisableFormatting)) };
        }

        private Reply Get(string key)
        {
            bool half = key.EndsWith("@50p", StringComparison.Ordinal);
            string path = PathOf(half ? key.Substring(0, key.Length - 4) : key);
            if (!File.Exists(path))
            {
                return Error(404, "NoSuchKey");
            }
            byte[] bytes = File.ReadAllBytes(path);
            // Always typed image/png and always sent whole, where the object store answers with
            // the type given at upload and honours a Range header.
            return new Reply { Type = "image/png", Body = half ? Half(bytes) : bytes };
        }

        /// <summary>
        /// The picture at half its width and height, as a PNG; bytes that are no picture come back as they are.
        /// </summary>
        private static byte[] Half(byte[] bytes)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return bytes;
            }
            int width = Math.Max(1, image.Width / 2), height = Math.Max(1, image.Height / 2);
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Array.Copy(image.Data, (2 * y * image.Width + 2 * x) * 4, data, (y * width + x) * 4, 4);
                }
            }
            using (MemoryStream png = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
                return png.ToArray();
            }
        }

        private static Reply Error(int status, string code)
        {
            // The error body carries only a Code, where the object store's also gives a message
            // and a request id.
            return new Reply { Status = status, Type = "application/xml", Body = Encoding.UTF8.GetBytes(new XElement("Error", new XElement("Code", code)).ToString()) };
        }

        private string PathOf(string key)
        {
            return Path.Combine(m_Folder, m_Bucket, key);
        }

        private static string Header(Dictionary<string, string> values, string name, string otherwise)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : otherwise;
        }

        private static string NewId()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                line.Append((char)b);
            }
            return line.ToString().TrimEnd('\r');
        }
    }
}
