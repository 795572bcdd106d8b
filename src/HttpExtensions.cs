using System;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Helpers for the photo store's signed HTTP requests: the header names (and the keys the loader
/// keeps its signing data under), setting a header on a request, the request date, the HMAC-SHA1
/// signature and URL encoding.
/// </summary>
public static class HttpExtensions
{
    public static class HttpHeaders
    {
        public const string Authorization = "Authorization";
        public const string ContentType = "Content-Type";
        public const string ContentLength = "Content-Length";
        public const string ContentMD5 = "Content-MD5";
        public const string Date = "Date";
        public const string Host = "Host";
        public const string OssSecurityToken = "x-oss-security-token";
        public const string CopySource = "x-oss-copy-source";
        // Keys of the loader's signing data only, never sent.
        public const string HttpMethod = "HttpMethod";
        public const string AccessKeyId = "AccessKeyId";
        public const string AccessKeySecret = "AccessKeySecret";
        public const string BucketName = "BucketName";
        public const string OjbectName = "ObjectName";
    }

    /// <summary>
    /// Sets a header, including those a request normally keeps for itself (Host, Date, ...).
    /// </summary>
    public static void AddInternal(WebHeaderCollection headers, string key, string value)
    {
        headers[key] = value;
    }

    /// <summary>
    /// The server's time now, in the HTTP date form ("Mon, 28 Nov 2016 06:38:29 GMT").
    /// </summary>
    public static string GetServerUTCTime()
    {
        return ServerTime.Instance.CurServerTime.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
    }

    public static string HmacSha1Sign(string key, string data)
    {
        using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
        {
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
        }
    }

    public static string UrlEncode(string value)
    {
        return Uri.EscapeDataString(value);
    }
}
