/*
 * Fetches, uploads, copies, lists and deletes player photos in an object storage bucket, and
 * downloads images from plain URLs, for Unity code that polls coroutines. The static factory
 * methods hand out one shared loader per key and count its users, and RelaseLoader gives a share
 * back. A caller first runs GetStsToken to fill the static stsToken, since every signed request
 * reads its keys, token, bucket and proxy hosts. Each request coroutine sets progress to 10 and
 * starts an HTTP request, then yields frames until progress reaches 90. The async callbacks, or a
 * synchronous response, set that 90 and the status code, and the coroutine then sets 100 and the
 * success flag.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using UnityEngine;

/// <summary>
/// Instances are created only through the static factory methods, which share loaders by key in
/// s_AllPhotoLoader, so several callers can hold and poll the same object.
/// </summary>
public class OSSPhotoLoader
{
    /// <summary>
    /// Dictionary key under which this loader is registered, and for plain URL loaders the URL
    /// itself; RelaseLoader removes the entry by this value.
    /// </summary>
    private string m_key = string.Empty;
    /// <summary>
    /// Progress is staged rather than measured: 0 when idle or released, 10 once a request starts,
    /// 90 once the response is handled (even on error) and 100 once the coroutine finishes
    /// successfully.
    /// </summary>
    public float m_Progress;
	/// <summary>
	/// Raw response body written by the download and list callbacks; for downloads it is the image
	/// that GetTexture decodes, and for lists it is the XML listing.
	/// </summary>
	public byte[] m_Bytes;
    public bool m_Sucessed;
	private Texture2D m_Texture;
    private string m_ObjectName = string.Empty;
    /// <summary>
    /// Number of holders sharing this loader; starts at 1, each cache hit adds one and RelaseLoader
    /// subtracts one, tearing down at zero or below.
    /// </summary>
    private int m_AssetRefer;
    private ulong m_roleId;
    private EPhotoType m_photoType;
    private int m_platform;
    /// <summary>
    /// Shared registry of live loaders; each factory uses its own key format, so an entry is found
    /// again only by calls that build the same string.
    /// </summary>
    private static Dictionary<string, OSSPhotoLoader> s_AllPhotoLoader = new Dictionary<string, OSSPhotoLoader>();
    /// <summary>
    /// Credentials from the last GetStsToken call, shared by every loader; requests made before it
    /// has been filled sign with whatever fields it holds then.
    /// </summary>
    public static StSToken stsToken = new StSToken();
    private bool isOSSPhoto;
    private EPhotoSize m_PhotoSize;
    /// <summary>
    /// Sent as the sessionId query parameter when asking for an STS token.
    /// </summary>
    private int m_AuthiSessionId;
    /// <summary>
    /// Written both by the coroutines and by the async response callbacks on another thread. It is
    /// never reset before a new request, so a failure status on a shared loader carries into later
    /// calls.
    /// </summary>
    private HttpStatusCode statusCode = HttpStatusCode.OK;
	/// <summary>
	/// Object name of the last UploadPhoto factory call; any loader whose count reaches zero in
	/// RelaseLoader sets it back to empty.
	/// </summary>
	public static string s_MyHeadStr = string.Empty;
    private OSSPhotoLoader() 
    {
        // The creator is the first holder, so a fresh loader starts with one reference.
        m_AssetRefer = 1;
    }
    public Texture2D GetTexture
    {
        get
        {
            // The texture is decoded lazily, and only once, on first access after bytes have
            // arrived; before that the getter returns null.
            if(m_Texture == null)
            {
                if (m_Bytes != null)
                {
                    // The 512 by 512 size is only initial, because Texture2D.LoadImage resizes the
                    // texture to the decoded image's dimensions.
                    m_Texture = new Texture2D(512, 512);
                    m_Texture.LoadImage(m_Bytes);
                }
            }
            return m_Texture;
        }
    }

    /// <summary>
    /// Returns the shared loader that lists a role's photos of one type, making and registering it
    /// when none exists yet.
    /// </summary>
    public static OSSPhotoLoader GetPhotoList(ulong roleId,EPhotoType photoType, string serverZoneId)
    {
        OSSPhotoLoader photoloader = null;
        // Key example: role 1001, type Face, zone "3" gives "1001_Face_3". The zone part comes
        // from LoginLogic while m_platform comes from serverZoneId.
        string key = roleId.ToString() + "_" + photoType.ToString() + "_" + LoginLogic.loginLogic.ServerZoneId;
        if (s_AllPhotoLoader.ContainsKey(key))
        {
            photoloader = s_AllPhotoLoader[key];
            // A cache hit only adds a holder; fields set on first creation are kept, and none are
            // refreshed from these arguments.
            photoloader.m_AssetRefer += 1;
        }
        else
        {
            photoloader = new OSSPhotoLoader();
            photoloader.m_key = key;
            photoloader.m_roleId = roleId;
            photoloader.m_photoType = photoType;
            // int.Parse throws on a non-numeric zone id before the Add below runs, so a failed
            // call leaves nothing registered.
            photoloader.m_platform = int.Parse(serverZoneId);
            s_AllPhotoLoader.Add(key, photoloader);
        }
        return photoloader;
    }

    /// <summary>
    /// Returns the shared loader that uploads under objectName, keyed by the bare name; the stored
    /// object name gets the photo extension appended.
    /// </summary>
    public static OSSPhotoLoader UploadPhoto(string objectName, string serverZoneId)
    {
        // Set on every call, cache hit or not, and cleared again whenever a loader is released to
        // zero.
        s_MyHeadStr = objectName;
        OSSPhotoLoader photoloader = null;
        if (s_AllPhotoLoader.ContainsKey(objectName))
        {
            photoloader = s_AllPhotoLoader[objectName];
            photoloader.m_AssetRefer += 1;
        }
        else
        {
            photoloader = new OSSPhotoLoader();
            photoloader.m_key = objectName;
            photoloader.m_ObjectName = objectName + GlobalDefine.PHOTO_EXTENSION;
            photoloader.m_platform = int.Parse(serverZoneId);
            s_AllPhotoLoader.Add(objectName, photoloader);
        }
        return photoloader;
    }

    /// <summary>
    /// Loader for an image fetched from a full URL rather than from the bucket; the URL is both the
    /// key and the address DownloadPhoto requests.
    /// </summary>
    public static OSSPhotoLoader DownLoadPhoto(string imageURL)
    {
        OSSPhotoLoader photoloader = null;
        string key = imageURL;
        if (s_AllPhotoLoader.ContainsKey(key))
        {
            photoloader = s_AllPhotoLoader[key];
            photoloader.m_AssetRefer += 1;
        }
        else
        {
            photoloader = new OSSPhotoLoader();
            photoloader.m_key = imageURL;
            photoloader.isOSSPhoto = false;//不是从oss上下载图片,url方式
            s_AllPhotoLoader.Add(key, photoloader);
        }
        return photoloader;
    }

    /// <summary>
    /// Loader for a bucket image at a given size. Key example: object "abc", size Big, role 7 gives
    /// "abc_Big_7", so the same photo at two sizes gets two loaders.
    /// </summary>
    public static OSSPhotoLoader DownLoadPhoto(string objectName, EPhotoType photoType, EPhotoSize photoSize, ulong roleId)
    {
        OSSPhotoLoader photoloader = null;
        string key = objectName + "_" + photoSize + "_" + roleId;
        if (s_AllPhotoLoader.ContainsKey(key))
        {
            photoloader = s_AllPhotoLoader[key];
            photoloader.m_AssetRefer += 1;
        }
        else
        {
            photoloader = new OSSPhotoLoader();
            photoloader.m_key = key;
            photoloader.isOSSPhoto = true; //默认oss上下载图片
            photoloader.m_PhotoSize = photoSize;//photoSize = big时下载原图，其他情况下载50%的压缩图片
            photoloader.m_roleId = roleId;
            photoloader.m_ObjectName = objectName + GlobalDefine.PHOTO_EXTENSION;
            photoloader.m_photoType = photoType;
            s_AllPhotoLoader.Add(key, photoloader);
        }
        return photoloader;
    }

    /// <summary>
    /// Returns a loader prepared to delete one object through the RemovePhoto coroutine.
    /// </summary>
    public static OSSPhotoLoader RemovePhotoLoader(EPhotoType photoType, string objectName, ulong roleId, string serverZoneId)
    {
        OSSPhotoLoader photoloader = null;
        // The key is built here as role, zone and object name, but m_key stays empty on the new
        // loader, so RelaseLoader looks up and removes the empty key instead.
        string key = roleId.ToString() + "_" + serverZoneId + "_" + objectName;
        if (s_AllPhotoLoader.ContainsKey(key))
        {
            photoloader = s_AllPhotoLoader[key];
            photoloader.m_AssetRefer += 1;
        }
        else
        {
            photoloader = new OSSPhotoLoader();
            photoloader.m_ObjectName = objectName + GlobalDefine.PHOTO_EXTENSION;
            photoloader.m_roleId = roleId;
            photoloader.m_photoType = photoType;
            s_AllPhotoLoader.Add(key, photoloader);
        }
        return photoloader;
    }

    /// <summary>
    /// Creates a fresh loader on each call that is neither registered in s_AllPhotoLoader nor
    /// reference counted; its only job is to run GetStsToken.
    /// </summary>
    public static OSSPhotoLoader GetStsTokenLoader(ulong roleId, string serverZoneId, int authSessionId)
    {
        // Each call replaces the previous static instance.
        stsTokenLoader = new OSSPhotoLoader();
        stsTokenLoader.m_roleId = roleId;
        stsTokenLoader.m_AuthiSessionId = authSessionId;
        stsTokenLoader.m_platform = int.Parse(serverZoneId);
        return stsTokenLoader;
    }

    private static OSSPhotoLoader stsTokenLoader;
    /// <summary>
    /// Asks the picture server for temporary credentials and stores them in the shared stsToken; it
    /// yields once per frame until the WWW request completes.
    /// </summary>
    public IEnumerator GetStsToken()
    {
        // Example URL shape: host + "sts?roleId=1001&platform=3&sessionId=42".
        string url = LoginLogic.loginLogic.PictureServerHostUrl + "sts?" + "roleId=" + m_roleId + "&platform=" + m_platform + "&sessionId=" + m_AuthiSessionId;
        WWW www = new WWW(url);
        while (www != null && !www.isDone)
        {
            yield return null;
        }
        // Only a transport error marks failure here; an application-level error in the body is
        // handled by StSToken.Serialize through its errCode field.
        if (www != null && www.error == null)
        {
            stsToken.Serialize(www.text);
        }
        else
        {
            if (www != null)
            {
                // ErrorCode.Max is also the initial value, so callers cannot tell a failed fetch
                // from one that has not run.
                stsToken.errorCode = ErrorCode.Max;
                GlobalFunc.LogError(www.error);
            }
            else
            {
                stsToken.errorCode = ErrorCode.Max;
                GlobalFunc.LogError("GetStsToken error:" + url);
            }
        }
    }

    /// <summary>
    /// Filled by ResponseGetPhotoList; it is cleared before each parse and when the loader is
    /// released.
    /// </summary>
    public GetPhotoResult m_PhotoListResult = new GetPhotoResult();
    /// <summary>
    /// Lists the object keys under the prefix "roleId/type". The callback parses them into
    /// m_PhotoListResult, and for the main player's Face list the avatar is updated when it
    /// differs.
    /// </summary>
    public IEnumerator GetPhotoList()
    {
        try
        {
            m_Progress = 10.0f;
            Dictionary<string, string> headData = new Dictionary<string, string>();
            // GET with empty Content-MD5 and Content-Type; these exact values feed the signature,
            // so the sent headers must match them.
            headData[HttpExtensions.HttpHeaders.HttpMethod] = HttpMethod.GET.ToString();
            headData[HttpExtensions.HttpHeaders.ContentMD5] = string.Empty;
            headData[HttpExtensions.HttpHeaders.ContentType] = string.Empty;
            headData[HttpExtensions.HttpHeaders.Date] = HttpExtensions.GetServerUTCTime();
            headData[HttpExtensions.HttpHeaders.OssSecurityToken] = stsToken.SecurityToken;
            headData[HttpExtensions.HttpHeaders.BucketName] = stsToken.BucketName;
            // Empty object name, so the request goes to the bucket root and the signed resource is
            // "/bucket/".
            headData[HttpExtensions.HttpHeaders.OjbectName] = string.Empty;
            headData[HttpExtensions.HttpHeaders.AccessKeyId] = stsToken.AccessKeyId;
            headData[HttpExtensions.HttpHeaders.AccessKeySecret] = stsToken.AccessKeySecret;

            string uri = stsToken.OssProxy + "/" + headData[HttpExtensions.HttpHeaders.OjbectName];
            // Example prefix: role 1001 and type value 1 give "1001/1", URL-encoded, so the slash
            // is sent escaped.
            uri += "?prefix=" + HttpExtensions.UrlEncode(m_roleId + "/" + (int)(m_photoType));
            Uri webUri = new Uri(uri);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(webUri);
            request.Method = headData[HttpExtensions.HttpHeaders.HttpMethod];
            // The signature is built from headData, not from the request, so any header value
            // changed on the request must also change in headData.
            string Signature = CreateSignature(headData);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Authorization, "OSS " + headData[HttpExtensions.HttpHeaders.AccessKeyId] + ":" + Signature);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.ContentType, headData[HttpExtensions.HttpHeaders.ContentType]);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Date, headData[HttpExtensions.HttpHeaders.Date]);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.OssSecurityToken, headData[HttpExtensions.HttpHeaders.OssSecurityToken]);

			// The call returns at once; ResponseGetPhotoList later sets progress to 90 and
			// statusCode from another thread.
			request.BeginGetResponse(new AsyncCallback(ResponseGetPhotoList), request);
        }
        catch (WebException e)
        {
            statusCode = DebugWriteErrorMsg(e);
        }
        catch (Exception e)
        {
            statusCode = HttpStatusCode.BadRequest;
            GlobalFunc.Log(e.Message);
        }
        // If starting the request threw, the status is not OK, the wait is skipped and progress
        // stays at 10 with m_Sucessed false.
        if (statusCode == HttpStatusCode.OK)
        {
            while (m_Progress < 90f)
            {
                yield return null;
            }
            // The callback may have set BadRequest; the coroutine then ends with progress at 90
            // and no success flag.
            if (statusCode != HttpStatusCode.OK)
            {
                yield break;
            }
            if (m_photoType == EPhotoType.Face)
            {
                // The avatar is changed only for the main player, when the first listed name is
                // non-empty, differs from the current avatar and is not a URL.
                if (m_roleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId 
                    && m_PhotoListResult.pictureNameList.Count > 0 
                    && !string.IsNullOrEmpty(m_PhotoListResult.pictureNameList[0])
                    && GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar != m_PhotoListResult.pictureNameList[0]
                    && !m_PhotoListResult.pictureNameList[0].StartsWith("http"))
                {
                    LoginLogic.loginLogic.SetHeadIcon(m_PhotoListResult.pictureNameList[0]);
                    // SetHeadIcon works asynchronously; its busy and success flags on LoginLogic
                    // are polled each frame.
                    while (LoginLogic.loginLogic.m_bSetHeadIconing)
                    {
                        yield return null;
                    }
                    if (!LoginLogic.loginLogic.m_bSetHeadIconSuccess)
                    {
                        // A failed avatar update leaves the list fetched but progress at 90 and
                        // m_Sucessed false.
                        yield break;
                    }
                }
            }
            m_Progress = 100f;
            m_Sucessed = true;
        }
    }

    /// <summary>
    /// Uploads bytes to "roleId/type/objectName", or with sourceObjectName set copies that existing
    /// object to it server-side and sends no body; a Face upload then makes it the avatar.
    /// </summary>
    public IEnumerator UploadPhoto(byte[] bytes, EPhotoType photoType, ulong roleId, string sourceObjectName = "")
    {
        m_roleId = roleId;
        m_Progress = 10.0f;
        // A non-OK status left by an earlier request on this shared loader skips the request
        // entirely, and the coroutine then ends at once with progress 10.
        if (statusCode == HttpStatusCode.OK)
        {
            try
            {
                Dictionary<string, string> headData = new Dictionary<string, string>();
                headData[HttpExtensions.HttpHeaders.HttpMethod] = HttpMethod.PUT.ToString();
                headData[HttpExtensions.HttpHeaders.ContentMD5] = string.Empty;
                headData[HttpExtensions.HttpHeaders.ContentType] = "image/png";
                headData[HttpExtensions.HttpHeaders.Date] = HttpExtensions.GetServerUTCTime();
                // Example: role 1001, type 1, object "abc" plus the photo extension give
                // "1001/1/abc" followed by that extension.
                headData[HttpExtensions.HttpHeaders.OjbectName] = roleId + "/" + (int)photoType + "/" + m_ObjectName;
                headData[HttpExtensions.HttpHeaders.OssSecurityToken] = stsToken.SecurityToken;
                headData[HttpExtensions.HttpHeaders.BucketName] = stsToken.BucketName;
                headData[HttpExtensions.HttpHeaders.AccessKeyId] = stsToken.AccessKeyId;
                headData[HttpExtensions.HttpHeaders.AccessKeySecret] = stsToken.AccessKeySecret;
                if (!string.IsNullOrEmpty(sourceObjectName))
                {
                    // The copy source is "/bucket/source" plus the extension, and it is also
                    // signed by CreateSignature because the key is present in headData.
                    headData[HttpExtensions.HttpHeaders.CopySource] = "/" + stsToken.BucketName + "/" +
                                                           sourceObjectName + GlobalDefine.PHOTO_EXTENSION;
                    GlobalFunc.Log("upload  headData[HttpHeaders.CopySource]:" + headData[HttpExtensions.HttpHeaders.CopySource]);
                }
                GlobalFunc.Log("upload  headData[HttpHeaders.OjbectName]:" + headData[HttpExtensions.HttpHeaders.OjbectName]);
                Uri webUri = new Uri(stsToken.OssProxy + "/" + headData[HttpExtensions.HttpHeaders.OjbectName]);
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(webUri);
                request.Method = headData[HttpExtensions.HttpHeaders.HttpMethod];
                string Signature = CreateSignature(headData);
                // Content length is sent only when a body is written; a copy request has no body.
                if (string.IsNullOrEmpty(sourceObjectName))
                {
                    HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.ContentLength, bytes.Length.ToString());
                }
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.ContentType, headData[HttpExtensions.HttpHeaders.ContentType]);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Host, stsToken.OssProxy.Replace("https://", string.Empty));
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Date, headData[HttpExtensions.HttpHeaders.Date]);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Authorization, "OSS " + headData[HttpExtensions.HttpHeaders.AccessKeyId] + ":" + Signature);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.OssSecurityToken, headData[HttpExtensions.HttpHeaders.OssSecurityToken]);
                if (!string.IsNullOrEmpty(sourceObjectName))
                {
                    HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.CopySource, headData[HttpExtensions.HttpHeaders.CopySource]);
                }
                if (string.IsNullOrEmpty(sourceObjectName))
                {
                    // The body is written synchronously before the async response is requested;
                    // closing the stream completes the upload body.
                    Stream myRequestStream = request.GetRequestStream();
                    BinaryWriter writer = new BinaryWriter(myRequestStream);
                    writer.Write(bytes);
                    writer.Close();
                    myRequestStream.Close();

                    request.BeginGetResponse(new AsyncCallback(ResponseUploadPhoto), request);
                }
                else
                {
                    // A copy waits for its response on the calling frame and sets progress to 90
                    // itself, so the wait loop below does not wait.
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                    statusCode = response.StatusCode;
                    response.Close();
                    m_Progress = 90f;
                }
            }
            catch (WebException e)
            {
                statusCode = DebugWriteErrorMsg(e);
            }
            catch (Exception e)
            {
                statusCode = HttpStatusCode.BadRequest;
                GlobalFunc.Log(e.Message);
            }
        }
        if (statusCode == HttpStatusCode.OK)
        {
            while (m_Progress < 90.0f)
            {
                yield return null;
            }
            if (statusCode != HttpStatusCode.OK)
            {
                yield break;
            }
            // The avatar name is the object name with the extension removed; names starting with
            // "http" are skipped.
            if(photoType == EPhotoType.Face && !m_ObjectName.StartsWith("http"))
            {
                LoginLogic.loginLogic.SetHeadIcon(m_ObjectName.Replace(GlobalDefine.PHOTO_EXTENSION, string.Empty));
                while (LoginLogic.loginLogic.m_bSetHeadIconing)
                {
                    yield return null;
                }
                if (!LoginLogic.loginLogic.m_bSetHeadIconSuccess)
                {
                    yield break;
                }
            }
            m_Progress = 100f;
            m_Sucessed = true;
        }
    }

    /// <summary>
    /// Downloads the image bytes into m_Bytes, either from the plain URL in m_key or by a signed
    /// GET from the bucket, depending on which factory built the loader.
    /// </summary>
    public IEnumerator DownloadPhoto()
    {
        if (isOSSPhoto == false)
        {
            m_Progress = 10.0f;
            try
            {
                // m_key holds the full URL for loaders built by the single-argument DownLoadPhoto.
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(m_key);
                Dictionary<string, string> headData = new Dictionary<string, string>();
                // This headData is used only to pick the method, and the URL request is unsigned.
                headData[HttpExtensions.HttpHeaders.HttpMethod] = HttpMethod.POST.ToString();
                request.Method = headData[HttpExtensions.HttpHeaders.HttpMethod];
                request.BeginGetResponse(new AsyncCallback(ResponseDownLoadPhoto), request);
            }
            catch (WebException e)
            {
                statusCode = DebugWriteErrorMsg(e);
            }
            catch (Exception e)
            {
                statusCode = HttpStatusCode.BadRequest;
                GlobalFunc.Log(e.Message);
            }

            if (statusCode == HttpStatusCode.OK)
            {
                while (m_Progress < 90.0f)
                {
                    yield return null;
                }
                m_Progress = 100f;
                // The status is checked again because the callback may have set BadRequest or
                // NoContent after the wait.
                m_Sucessed = statusCode == HttpStatusCode.OK;
            }
        }
        else
        {
            m_Progress = 10.0f;
            try
            {
                Dictionary<string, string> headData = new Dictionary<string, string>();
                headData[HttpExtensions.HttpHeaders.HttpMethod] = HttpMethod.GET.ToString();
                headData[HttpExtensions.HttpHeaders.ContentMD5] = string.Empty;
                headData[HttpExtensions.HttpHeaders.ContentType] = "image/png";
                headData[HttpExtensions.HttpHeaders.Date] = HttpExtensions.GetServerUTCTime();
                // Any size other than Big asks for the "@50p" variant. Example: role 7, type 2,
                // "abc" at Small gives "7/2/abc" plus extension plus "@50p", and the signature
                // covers that suffix.
                headData[HttpExtensions.HttpHeaders.OjbectName] = m_roleId + "/" + (int)m_photoType + "/" + m_ObjectName + (m_PhotoSize != EPhotoSize.Big ? "@50p" : string.Empty);
                headData[HttpExtensions.HttpHeaders.OssSecurityToken] = stsToken.SecurityToken;
                headData[HttpExtensions.HttpHeaders.BucketName] = stsToken.BucketName;
                headData[HttpExtensions.HttpHeaders.AccessKeyId] = stsToken.AccessKeyId;
                headData[HttpExtensions.HttpHeaders.AccessKeySecret] = stsToken.AccessKeySecret;
                Uri webUri = null;
                if (stsToken.OssImgProxy.StartsWith("https"))
                {
                    //http类型都是  stsToken.OssImgProxy + "/" + /OjbectName  ://但https类型的图片返回报错404，Code":"NoSuchBucket" 找不到bucket
                    webUri = new Uri(stsToken.OssImgProxy + "/" + headData[HttpExtensions.HttpHeaders.BucketName] + "/" + headData[HttpExtensions.HttpHeaders.OjbectName]);
                }
                else
                {
                    // For an http image proxy the bucket is left out of the path, but the signed
                    // resource still includes it.
                    webUri = new Uri(stsToken.OssImgProxy + "/" + headData[HttpExtensions.HttpHeaders.OjbectName]);
                }
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(webUri);
                request.Method = headData[HttpExtensions.HttpHeaders.HttpMethod];
                string Signature = CreateSignature(headData);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Authorization, "OSS " + headData[HttpExtensions.HttpHeaders.AccessKeyId] + ":" + Signature);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.ContentMD5, headData[HttpExtensions.HttpHeaders.ContentMD5]);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.ContentType, headData[HttpExtensions.HttpHeaders.ContentType]);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Date, headData[HttpExtensions.HttpHeaders.Date]);
                HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.OssSecurityToken, headData[HttpExtensions.HttpHeaders.OssSecurityToken]);
                request.BeginGetResponse(new AsyncCallback(ResponseDownLoadPhoto), request);
            }
            catch (WebException e)
            {
                statusCode = DebugWriteErrorMsg(e);
            }
            catch (Exception e)
            {
                statusCode = HttpStatusCode.BadRequest;
                GlobalFunc.Log(e.Message);
            }

            if (statusCode == HttpStatusCode.OK)
            {
                while (m_Progress < 90.0f)
                {
                    yield return null;
                }
                m_Progress = 100f;

                // The OK branch above is already inside a check for OK, so this repeats it after
                // the wait because the callback may have changed the status meanwhile.
                if (statusCode == HttpStatusCode.OK)
                {
                    m_Sucessed = true;
                }
                else
                {
                    m_Sucessed = false;
                    GlobalFunc.LogError("Download photo error:" + m_key);
                }
            }
        }
    }
    /// <summary>
    /// Holds a parsed server reply through its own Serialize; this class only clears it on release.
    /// </summary>
    public UploadPhotoResult m_UploadPhotoResult = new UploadPhotoResult();
    /// <summary>
    /// Deletes "roleId/type/objectName" with a synchronous request and, for a Face photo, clears
    /// the avatar.
    /// </summary>
    public IEnumerator RemovePhoto()
    {
        // Yields one frame first, then blocks the calling frame on GetResponse below.
        yield return null;
        m_Progress = 10.0f;
        try
        {
            Dictionary<string, string> headData = new Dictionary<string, string>();
            headData[HttpExtensions.HttpHeaders.HttpMethod] = HttpMethod.DELETE.ToString();
            headData[HttpExtensions.HttpHeaders.ContentMD5] = string.Empty;
            headData[HttpExtensions.HttpHeaders.ContentType] = string.Empty;
            headData[HttpExtensions.HttpHeaders.Date] = HttpExtensions.GetServerUTCTime();
            headData[HttpExtensions.HttpHeaders.OjbectName] = m_roleId + "/" + (int)m_photoType + "/" + m_ObjectName;
            headData[HttpExtensions.HttpHeaders.OssSecurityToken] = stsToken.SecurityToken;
            headData[HttpExtensions.HttpHeaders.BucketName] = stsToken.BucketName;
            headData[HttpExtensions.HttpHeaders.AccessKeyId] = stsToken.AccessKeyId;
            headData[HttpExtensions.HttpHeaders.AccessKeySecret] = stsToken.AccessKeySecret;
            GlobalFunc.Log("delete    headData[HttpHeaders.OjbectName]:" + headData[HttpExtensions.HttpHeaders.OjbectName]);
            Uri webUri = new Uri(stsToken.OssProxy + "/" + headData[HttpExtensions.HttpHeaders.OjbectName]);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(webUri);
            request.Method = headData[HttpExtensions.HttpHeaders.HttpMethod];
            string Signature = CreateSignature(headData);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Authorization, "OSS " + headData[HttpExtensions.HttpHeaders.AccessKeyId] + ":" + Signature);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.Date, headData[HttpExtensions.HttpHeaders.Date]);
            HttpExtensions.AddInternal(request.Headers, HttpExtensions.HttpHeaders.OssSecurityToken, headData[HttpExtensions.HttpHeaders.OssSecurityToken]);
            // Because the response is awaited here, progress jumps from 10 straight to 100 on
            // success without passing 90.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            statusCode = response.StatusCode;
            response.Close();
        }
        catch (WebException e)
        {
            statusCode = DebugWriteErrorMsg(e);
        }
        catch (Exception e)
        {
            statusCode = HttpStatusCode.BadRequest;
            GlobalFunc.Log(e.Message);
        }
        // A delete may answer 204 No Content instead of 200, and both count as success.
        if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NoContent)
        {
            if (m_photoType == EPhotoType.Face)
            {//移除头像图片
                // An empty name clears the head icon.
                LoginLogic.loginLogic.SetHeadIcon(string.Empty);
                while (LoginLogic.loginLogic.m_bSetHeadIconing)
                {
                    yield return null;
                }
                if (!LoginLogic.loginLogic.m_bSetHeadIconSuccess)
                {
                    yield break;
                }
            }
            m_Progress = 100f;
            m_Sucessed = true;
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread. The body is discarded. Only reaching 90 and OK matters. On an
    /// exception the status becomes BadRequest and progress reaches 90, so the coroutine stops waiting.
    /// </summary>
    private void ResponseUploadPhoto(IAsyncResult ar)
    {
        try
        {
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;

            // The body is not needed, but the response is opened and disposed so the connection is
            // released.
            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar))
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(responseStream))
                    {
                        streamReader.Close();
                    }
                    responseStream.Close();
                }
                response.Close();
            }
            // The status is set after progress, so the coroutine can see 90 a moment before OK is
            // written.
            m_Progress = 90f;
            statusCode = HttpStatusCode.OK;
        }
        catch (Exception e)
        {
            statusCode = HttpStatusCode.BadRequest;
            m_Progress = 90f;
            GlobalFunc.LogError(e.Message);
        }
    }

    /// <summary>
    /// Completes a download on a worker thread: reads exactly ContentLength bytes into m_Bytes and
    /// reports OK only if all of them arrived.
    /// </summary>
    private void ResponseDownLoadPhoto(IAsyncResult ar)
    {
        try
        {
            int TotalLength, readLength = 0;
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar))
            {
                //response.Headers is webHeaderCollection
                using (Stream responseStream = response.GetResponseStream())
                {
                    // The buffer is sized from the Content-Length header, so a response without
                    // that header makes ContentLength -1, this allocation throws, and the catch
                    // sets BadRequest.
                    m_Bytes = new byte[response.ContentLength];
                    TotalLength = (int)response.ContentLength;
                    int iLength = responseStream.Read(m_Bytes, 0, (int)response.ContentLength);
                    readLength = iLength;
                    // Loops until the buffer is full or a read returns 0. Example: length 1000,
                    // reads of 600 then 400 reach 1000 and give OK; reads of 600 then 0 stop at
                    // 600 and give NoContent.
                    for (; iLength > 0 && readLength < response.ContentLength; readLength += iLength)
                    {
                        iLength = responseStream.Read(m_Bytes, readLength, (int)response.ContentLength - readLength);
                    }
                    responseStream.Close();
                }
                response.Close();
            }
            // The request is aborted after the body is fully read, so its connection is dropped
            // rather than kept open.
            request.Abort();
            m_Progress = 90f;
            if (TotalLength == readLength)
            {
                statusCode = HttpStatusCode.OK;
            }
            else
            {
                statusCode = HttpStatusCode.NoContent;
                GlobalFunc.LogError("Download photo error:" + TotalLength + "    " + readLength);
            }
        }
        catch (Exception e)
        {
            statusCode = HttpStatusCode.BadRequest;
            m_Progress = 90f;
            GlobalFunc.LogError(e.Message);
        }
    }

    /// <summary>
    /// Completes a list request: reads the XML listing into m_Bytes, then collects every
    /// Contents/Key entry, minus the extension, into m_PhotoListResult.
    /// </summary>
    private void ResponseGetPhotoList(IAsyncResult ar)
    {
        try
        {
            HttpWebRequest request = ar.AsyncState as HttpWebRequest;
            using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar))
            {
                //response.Headers is webHeaderCollection
                using (Stream responseStream = response.GetResponseStream())
                {
                    // As in ResponseDownLoadPhoto, the read depends on a Content-Length header;
                    // here a short read is not detected and the XML parse sees the partial buffer.
                    m_Bytes = new byte[response.ContentLength];
                    int iLength = responseStream.Read(m_Bytes, 0, (int)response.ContentLength);
                    for (int readLength = iLength; iLength > 0 && readLength < response.ContentLength; readLength += iLength)
                    {
                        iLength = responseStream.Read(m_Bytes, readLength, (int)response.ContentLength - readLength);
                    }
                    responseStream.Close();
                }
                response.Close();
            }

            request.Abort();

	        using (MemoryStream ms = new MemoryStream(m_Bytes))
	        {
		        using (StreamReader sr = new StreamReader(ms))
		        {
			        XmlDocument xmlDocument = new XmlDocument();
			        // With no resolver the parser does not fetch external resources such as DTDs
			        // referenced by the document.
			        xmlDocument.XmlResolver = null;
			        xmlDocument.Load(sr);
			        XmlElement rootnode = xmlDocument.DocumentElement;
			        XmlNodeList rootnodes = rootnode.ChildNodes;
			        // Cleared only once the XML has loaded, so a body that fails to parse leaves
			        // the previous list in place.
			        m_PhotoListResult.Clear();

			        foreach (XmlNode xn in rootnodes)
			        {
				        // Only direct children of the root named Contents are read; any other
				        // element is ignored.
				        if (xn.Name == "Contents")
				        {
					        foreach (XmlNode xnn in xn.ChildNodes)
					        {
						        if (xnn.Name == "Key")
						        {
							        // Example: key "1001/1/abc" plus extension is stored as
							        // "1001/1/abc", and AddPicture keeps "abc" as its name.
							        m_PhotoListResult.AddPicture(xnn.InnerText.Replace(GlobalDefine.PHOTO_EXTENSION, string.Empty));
						        }
					        }
				        }
			        }

			        // An empty listing still counts as a completed HTTP request with status OK,
			        // and only the error code tells the caller no photos exist.
			        if (m_PhotoListResult.PictureCount > 0)
			        {
				        m_PhotoListResult.errCode = ErrorCode.Succeed;
			        }
			        else
			        {
				        m_PhotoListResult.errCode = ErrorCode.PicNotFound;
			        }
			        statusCode = HttpStatusCode.OK;
			        m_Progress = 90f;
		        }
	        }
        }
        catch (Exception e)
        {
            statusCode = HttpStatusCode.BadRequest;
            m_Progress = 90f;
            GlobalFunc.LogError(e.Message);
        }
    }

    /// <summary>
    /// Logs the error body of a failed response and gives its status. e.Response is null for
    /// failures without an HTTP reply, such as DNS or connection errors; those count as BadRequest.
    /// </summary>
    private HttpStatusCode DebugWriteErrorMsg(WebException e)
    {
        HttpWebResponse res = e.Response as HttpWebResponse;
        if (res == null)
        {
            GlobalFunc.LogError(e.Message);
            return HttpStatusCode.BadRequest;
        }
        Stream resStream = res.GetResponseStream();
        StreamReader sr = new StreamReader(resStream);
        string resContent = sr.ReadToEnd();
        sr.Close();
        GlobalFunc.LogError("ErrorCode: " + res.StatusCode + "  " + resContent);
        return res.StatusCode;
    }

    /// <summary>
    /// Drops one share; at zero or below it destroys the texture, resets results and flags, and
    /// unregisters the loader so the next factory call creates a new one.
    /// </summary>
    public void RelaseLoader()
    {
        m_AssetRefer -= 1;
        if (m_AssetRefer <= 0)
        {
			if (s_AllPhotoLoader.ContainsKey(m_key))
			{
			    // The registered loader is this instance when the key matches. Reading GetTexture
			    // decodes m_Bytes if no texture exists yet, so a texture can be created here only
			    // to be destroyed.
			    OSSPhotoLoader photoLoader = s_AllPhotoLoader[m_key];
				if (photoLoader != null)
					UnityEngine.Object.Destroy(photoLoader.GetTexture);
			}

		    m_PhotoListResult.Clear();
            m_UploadPhotoResult.Clear();
            m_Sucessed = false;
			m_Progress = 0.0f;
            // m_Bytes, statusCode and the other fields are not reset, but the unregistered
            // instance is not handed out again by the factories.
            s_AllPhotoLoader.Remove(m_key);
            s_MyHeadStr = string.Empty;
        }
    }

    /// <summary>
    /// 计算AuthorizationCode
    /// </summary>
    /// <param name="headData">请求头数据</param>
    /// <returns></returns>
    public static string CreateSignature(Dictionary<string, string> headData)
    {
        //POST\n\ncontentType\nMon, 28 Nov 2016 06:38:29 GMT\n/Bucket/Directory/test.txt
        //计算Date  :使用utc时间
        string CanonicalStr = headData[HttpExtensions.HttpHeaders.HttpMethod];      //httpMethod
        // Canonical string example for a list: "GET\n\n\n" + date + "\n" + security-token header
        // name + ":" + token + "\n/" + bucket + "/", which ends with an empty object name.
        CanonicalStr += "\n";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.ContentMD5];            //Content-MD5
        CanonicalStr += "\n";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.ContentType];           //Content-Type
        CanonicalStr += "\n";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.Date];                  //Date
        CanonicalStr += "\n";
        // Copy requests sign the copy-source header line before the token line.
        if(headData.ContainsKey(HttpExtensions.HttpHeaders.CopySource))
        {
            //x-oss-copy-source:/examplebucket/test_photo.jpeg.jpg"
            CanonicalStr += HttpExtensions.HttpHeaders.CopySource;
            CanonicalStr += ":";
            CanonicalStr += headData[HttpExtensions.HttpHeaders.CopySource];
            CanonicalStr += "\n";
        }
        //x-oss-security-token:<security-token>
        CanonicalStr += HttpExtensions.HttpHeaders.OssSecurityToken;
        CanonicalStr += ":";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.OssSecurityToken]; 
        CanonicalStr += "\n";
        // The signed resource is always "/bucket/object" from headData, even when the request URL
        // differs, as with the http image proxy or the added list prefix query.
        CanonicalStr += "/";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.BucketName]; //bucket
        CanonicalStr += "/";
        CanonicalStr += headData[HttpExtensions.HttpHeaders.OjbectName]; //ojbectName

        //6、构造Signature
        string Signature = HttpExtensions.HmacSha1Sign(headData[HttpExtensions.HttpHeaders.AccessKeySecret], CanonicalStr);
        // The returned value is used after "OSS accessKeyId:" in the Authorization header by every
        // signed request.
        return Signature;
    }

    /// <summary>
    /// Certificate callback installed process-wide by StSToken.Serialize; it accepts a server only
    /// when there are no SSL policy errors.
    /// </summary>
    public static bool TrustCertificate(System.Object sender, X509Certificate x509Certificate, X509Chain x509Chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
}
/// <summary>
/// Temporary credentials and endpoints from the picture server's STS reply, held in the one static
/// OSSPhotoLoader.stsToken.
/// </summary>
public class StSToken
{
    /// <summary>
    /// Max means no successful parse yet, or that the token request failed at the transport level.
    /// </summary>
    public ErrorCode errorCode = ErrorCode.Max;
    private string errCode;
    public int Status;

    public string AccessKeyId;
    public string AccessKeySecret;
    public string SecurityToken;
    public string Expiration;
        public string EndPoiont;

        public string BucketName;
    public string CallbackUrl;
        public string ImgEndPoiont;

    public string OssProxy;
    public string OssImgProxy;
    
    /// <summary>
    /// DateTime.MinValue when Expiration fails to parse.
    /// </summary>
    public DateTime ExpriationTime;

    public static bool s_IsLoading;

    public StSToken()
    {

    }

    /// <summary>
    /// Parses the JSON reply into the fields. Any exception, such as a missing errCode key
    /// (Enum.IsDefined throws on null) or a reply that is not an object, is only logged, leaving
    /// the remaining fields unchanged.
    /// </summary>
    public void Serialize(string info)
    {
        // Set on every parse, so the callback is installed before any HTTPS request signed with
        // these credentials.
        ServicePointManager.ServerCertificateValidationCallback = OSSPhotoLoader.TrustCertificate;
        GlobalFunc.Log("=====StSToken");
        Hashtable table = MiniJSON.jsonDecode(info) as Hashtable;
        try
        {
            errCode = table["errCode"] as string;
            // An errCode string that names no ErrorCode member maps to ErrorCode.Loaded.
            if (Enum.IsDefined(typeof(ErrorCode), errCode))
            {
                errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), errCode);
            }
            else
            {
                GlobalFunc.LogError("GetStSToken failed errorCode:" + errorCode);
                errorCode = ErrorCode.Loaded;
            }

            float v;
            // Status is parsed as a float and truncated, because the JSON decoder may produce
            // numbers as doubles; for example "200.0" becomes 200.
            if (float.TryParse(table["Status"].ToString(), out v))
            {
                Status = (int)v;
            }
            AccessKeyId = table["AccessKeyId"] as string;
            AccessKeySecret = table["AccessKeySecret"] as string;
            SecurityToken = table["SecurityToken"] as string;
            Expiration = table["Expiration"] as string;
            // A failed parse is only logged, and the credentials below are still read.
            if (!DateTime.TryParse(Expiration, out ExpriationTime))
            {
                GlobalFunc.LogError("GetStSToken ExpriationTime Failed:" + Expiration);
            }
            BucketName = table["BucketName"] as string;
            CallbackUrl = table["CallbackUrl"] as string;

            OssProxy = table["OssProxy"] as string;
            OssImgProxy = table["ImgProxy"] as string;

            // Non-empty proxy settings from LoginLogic override the hosts in the reply.
            if (!string.IsNullOrEmpty(LoginLogic.loginLogic.OssProxy))

            {
                OssProxy = LoginLogic.loginLogic.OssProxy;
            }

            if (!string.IsNullOrEmpty(LoginLogic.loginLogic.ImgProxy))
            {
                OssImgProxy = LoginLogic.loginLogic.ImgProxy;
            }
        }
        catch (Exception e)
        {
            GlobalFunc.LogError(e.Message);
        }
    }
}

/// <summary>
/// Parsed result of a list request: full paths and bare picture names kept as parallel lists.
/// </summary>
public class GetPhotoResult
{
    /// <summary>
    /// 获取图片struct {picturePaths = "2/1/1234","1/2/456"}
    /// </summary>
    public ErrorCode errCode;
    public List<string> picturePaths = new List<string>();
    public List<string> pictureNameList = new List<string>();
    public GetPhotoResult()
    {

    }

    /// <summary>
    /// The name is the third segment of the path, so "1001/1/abc" gives "abc". A path with fewer
    /// than three segments throws, and in ResponseGetPhotoList that turns into BadRequest.
    /// </summary>
    public void AddPicture(string picturePath)
    {
        picturePaths.Add(picturePath);
        pictureNameList.Add(picturePath.Split('/')[2]);
    }

    public int PictureCount
    {
        get
        {
            return pictureNameList.Count;
        }
    }

    /// <summary>
    /// Resets the error code to Max and empties both lists together so they stay aligned.
    /// </summary>
    public void Clear()
    {
        errCode = ErrorCode.Max;
        picturePaths.Clear();
        pictureNameList.Clear();
    }
}

/// <summary>
/// Fields of a server reply about an uploaded picture, filled by Serialize and reset by Clear.
/// </summary>
public class UploadPhotoResult
{
    public ulong role_id;
    public uint platform;//value in playerAttr.platFomr 
    public string errCode;
    public string picturePath;      //userpicture---2/1/1234%2F1%2F123 主动相册需要解码  被动相册不需要解码

    public UploadPhotoResult()
    {

    }

    /// <summary>
    /// Reads fields from a JSON object; role_id and platform must be present and numeric or Parse
    /// throws, and nothing catches it here.
    /// </summary>
    public void Serialize(string info)
    {
        Hashtable table = MiniJSON.jsonDecode(info) as Hashtable;
        errCode = table["errCode"] as string;
        role_id = ulong.Parse(table["role_id"].ToString());
        platform = uint.Parse(table["platform"].ToString());
        picturePath = table["picturePath"] as string;
    }

    /// <summary>
    /// Empties the fields, setting numbers to 0 and strings to empty rather than null.
    /// </summary>
    public void Clear()
    {
        role_id = 0;
        platform = 0;
        errCode = string.Empty;
        picturePath = string.Empty;
    }
}
