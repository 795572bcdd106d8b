/*
 * Names, caches and stores player photos on local disk. PhotoInfo builds names of the form
 * "<hash>_<roleId>_<type>" and parses them back. It rejects names without exactly three parts,
 * with an unparsable role id, or with an undefined type. PhotoFtpLoader keeps one instance per
 * "savePath/name_size" key with its own use count, reads the file into a texture with
 * LoadTextureLocal, and destroys the texture when the count drops to zero. Static helpers save
 * bytes, delete both size variants, and trim folders either to roughly the newest 10 MB or to a
 * list of names; every 100 counted saves trigger that trim.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PhotoInfo
{

    public PhotoInfo() { }
    public string PhotoName { get; set; }
    public ulong RoleId { get; set; }

    public EPhotoType PhotoType { get; set; }
    public Texture2D Texture { get; set; }
    public byte[] Bytes { get; set; }

    public static string CreatePhotoName(string uuid, ulong roleId, EPhotoType photoType)
    {
        // The first part comes from the uuid through two AlgorithmMD5 calls; for example, roleId
        // 42 with a type whose value is 1 gives "<hash>_42_1".
        string md5hash = AlgorithmMD5.BytesMD5(AlgorithmMD5.MD5Hash(uuid));
        return md5hash + "_" + roleId + "_" + ((int)photoType);
    }

    public static string CreatePhotoName(byte[] bytes, ulong roleId, EPhotoType photoType)
    {
        // Same layout as the uuid overload, but the first part is computed from the raw bytes.
        string md5hash = AlgorithmMD5.BytesMD5(bytes);
        return md5hash + "_" + roleId + "_" + ((int)photoType);
    }

    public static PhotoInfo CreatePhotoInfo(string photoNameWithOutSizeInfo)
    {
        if (photoNameWithOutSizeInfo == null) { return null; }
        PhotoInfo info = new PhotoInfo();
        info.PhotoName = photoNameWithOutSizeInfo;

        // The hash part is never checked. "abc_42_1" parses if 1 is a defined EPhotoType, while
        // "abc_42" or "abc_x_1" return null.
        string[] split = photoNameWithOutSizeInfo.Split('_');
        bool ok = true;
        if (split.Length == 3)
        {
            ulong id = 0;
            if (ok)
            {
                if (ulong.TryParse(split[1], out id))
                {
                    info.RoleId = id;
                }
                else
                {
                    ok = false;
                    GlobalFunc.LogError("roleId: " + split[1]);
                }
            }
            int mode = 0;
            if (ok)
            {
                if (int.TryParse(split[2], out mode) && Enum.IsDefined(typeof(EPhotoType), mode))
                {
                    info.PhotoType = (EPhotoType)mode;
                }
                else
                {
                    ok = false;
                    GlobalFunc.LogError("photoType: " + split[2]);
                }
            }
        }
        else
        {
            ok = false;
        }

        return (ok == false) ? null : info;
    }

    public static string Rename(string oldName, EPhotoType photoType)
    {
        // Keeps the hash and role id and replaces only the type number; for example, "abc_42_1"
        // with a type of value 2 gives "abc_42_2". A name without three parts logs and returns an
        // empty string.
        string[] split = oldName.Split('_');
        if (split.Length == 3)
        {
            return split[0] + "_" + split[1] + "_" + ((int)photoType);
        }
        else
        {
            GlobalFunc.LogError("oldName is not available:" + oldName);
            return string.Empty;
        }
    }
}




public class PhotoFtpLoader
{
    public PhotoFtpLoader(string photoName, string savePath, EPhotoSize photoSize)
    {
        m_PhotoName = photoName;
        m_SavePath = savePath;
        m_PhotoSize = photoSize;

        // A new loader starts at one use, and LoadPhoto adds one for each reuse.
        m_AssetRefer = 1;
    }

    private static Dictionary<string, PhotoFtpLoader> s_AllTexture = new Dictionary<string, PhotoFtpLoader>();
    /// <summary>
    /// Incremented for each save with non-empty bytes and no existing file, even if the name is
    /// then rejected. It is reset after it passes 100.
    /// </summary>
    public static int s_SaveOPCount = 0;

    private string m_PhotoName = string.Empty;
    private string m_SavePath = string.Empty;
    private EPhotoSize m_PhotoSize = EPhotoSize.Big;
    private int m_AssetRefer = 0;    //引用次数

    public PhotoInfo m_PhotoInfo { get; set; }

    public void RelaseLoader()
    {
        // Each call removes one use. At zero or below, the texture is destroyed and the cache
        // entry removed, so the next LoadPhoto creates a new loader.
        m_AssetRefer--;
        if (m_AssetRefer <= 0)
        {
            if (m_PhotoInfo != null)
            {
                UnityEngine.Object.Destroy(m_PhotoInfo.Texture);
                m_PhotoInfo = null;
            }

            s_AllTexture.Remove(m_SavePath + "/" + m_PhotoName + "_" + m_PhotoSize);
        }
    }

    public static PhotoFtpLoader LoadPhoto(string photoName, string savePath, EPhotoSize photoSize)
    {
        PhotoFtpLoader photoLoader = null;
        // The key joins the path, the name and the size enum's name, for example
        // "dir/abc_42_1_Big", so big and small versions are cached separately.
        if (s_AllTexture.ContainsKey(savePath+"/"+photoName + "_" + photoSize))
        {
            photoLoader = s_AllTexture[savePath + "/" + photoName + "_" + photoSize];
            photoLoader.m_AssetRefer++;
        }
        else
        {
            photoLoader = new PhotoFtpLoader(photoName, savePath, photoSize);
            s_AllTexture.Add(savePath + "/" + photoName + "_" + photoSize, photoLoader);
        }
        return photoLoader;
    }

    public static bool Contains(string photoName)
    {
        return s_AllTexture.ContainsKey(photoName);
    }

    public IEnumerator LoadTextureLocal()
    {
        // The name is parsed first, so the role id and type are set before the texture arrives.
        m_PhotoInfo = PhotoInfo.CreatePhotoInfo(m_PhotoName);
        string filePath = m_SavePath + "/" + m_PhotoName + "_" + m_PhotoSize + GlobalDefine.PHOTO_EXTENSION;
        using (WWW www = new UnityEngine.WWW("file://" + filePath))
        {
            while (www != null && !www.isDone)
            {
                yield return null;
            }

            // On error the texture and bytes stay unset, and only a log line is written.
            if (www.error == null)
            {                    
                m_PhotoInfo.Texture = www.texture;
                m_PhotoInfo.Bytes = www.bytes;
            }
            else
            {
                GlobalFunc.LogError("Load Local failed." + www.error);
            }
        }
    }

    public static bool JudgeHasTextureLocal(string photoName, string savePath, EPhotoSize photoSize = EPhotoSize.Big)
    {
        // An unparsable name counts as missing and the disk is never checked.
        PhotoInfo photoInfo = PhotoInfo.CreatePhotoInfo(photoName);
        if (photoInfo != null)
        {
            string filePath = savePath + "/" + photoName + "_" + photoSize + GlobalDefine.PHOTO_EXTENSION;
            return File.Exists(filePath);             
        }
        else
        {
            GlobalFunc.LogError("photoname:" + photoName + "  is not available");
            return false;
        }

    }

    public static void SaveAsLocalTexture(byte[] b,string photoName, string savePath, EPhotoSize photoSize = EPhotoSize.Big)
    {
        // Null or empty data and photos already on disk are skipped, so this method never
        // overwrites an existing file.
        if (b != null && b.Length > 0 && !JudgeHasTextureLocal(photoName, savePath, photoSize))
        {
            s_SaveOPCount++;  
            PhotoInfo photoInfo = PhotoInfo.CreatePhotoInfo(photoName);

            if (photoInfo != null)
            {
                //存储数据到缓存：必须确保缓存空间充足
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                string filePath = savePath + "/" + photoName + "_" + photoSize + GlobalDefine.PHOTO_EXTENSION;
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    fs.Write(b, 0, b.Length);
                    fs.Close();
                }

                // Counts 1 to 100 only write the file; the 101st counted save also trims the photo
                // folders, keeping their newest files.
                if (s_SaveOPCount > 100)
                {
                    s_SaveOPCount = 0;
                    ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoStrangeFaceMidDir, false);
                    ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir, false);
                    ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoProfileDir, false);
                    ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PersonalPhotoWallDir, false);
                    ReleasePhotoDir(GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir, false);
                }
            }
            else
            {
                GlobalFunc.LogError("photoname:" + photoName + "  is not available");
            }
        }
    }

    public static void DeleteLocalTexture(string photoName, string savePath)
    {
        // Both size variants are deleted when present; a missing file is not an error.
        string filePath = savePath + "/" + photoName + "_" + EPhotoSize.Big + GlobalDefine.PHOTO_EXTENSION;
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        filePath = savePath + "/" + photoName + "_" + EPhotoSize.Small + GlobalDefine.PHOTO_EXTENSION;
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    //保留的文件大小：10M
    public static void ReleasePhotoDir(string strPathDir,bool isEmpty)
    {
        if (!Directory.Exists(strPathDir))
        {
            Directory.CreateDirectory(strPathDir);
        }
        if (isEmpty)
        {
            string[] photoPaths = Directory.GetFiles(strPathDir);
            for (int i = 0; i < photoPaths.Length; i++)
            {
                try
                {
                    // A failure on one file is logged and the loop moves on to the next.
                    File.Delete(photoPaths[i]);
                }
                catch (Exception e)
                {
                    GlobalFunc.LogError(e);
                }
            }
        }
        else
        {
            DirectoryInfo folder = new DirectoryInfo(strPathDir);

            List<FileInfo> files = new List<FileInfo>(folder.GetFiles());    //目标文件夹下所有的文件
            // Sorting newest first and adding each size after the check means a file is deleted
            // only once the newer files already exceed 10 MB. For example, with 6 MB files the
            // first two are kept (12 MB) and the third one onward is deleted.
            files.Sort((a, b) => { return b.LastWriteTime.CompareTo(a.LastWriteTime); });
            long MaxFileSize = 1024 * 1024 * 10;
            long rollSize = 0;

            for (int i = 0; i < files.Count; i++)
            {
                if (rollSize > MaxFileSize)
                {
                    try
                    {
                        File.Delete(files[i].FullName);
                    }
                    catch (Exception e)
                    {
                        GlobalFunc.LogError(e);
                    }
                }
                rollSize += files[i].Length;
            }     
        }
    }


    //删除needPhotoList以外的photo文件
    public static void ReleasePhotoDir(string strPathDir,List<string> needPhotoNameList)
    {
        if (!Directory.Exists(strPathDir))
        {
            Directory.CreateDirectory(strPathDir);
        }
        DirectoryInfo folder = new DirectoryInfo(strPathDir);
        List<FileInfo> files = new List<FileInfo>(folder.GetFiles());    //目标文件夹下所有的文件
        for (int i = 0; i < files.Count; i++)
        {
            // A file is kept only when its name without the extension is in the list; for example,
            // "abc_42_1_Big.jpg" is compared as "abc_42_1_Big", so list entries need the size
            // suffix.
            if (!needPhotoNameList.Contains(files[i].Name.Replace(files[i].Extension, string.Empty)))
            {
                try
                {
                    File.Delete(files[i].FullName);
                }
                catch (Exception e)
                {
                    GlobalFunc.LogError(e);
                }
            }
        }     
    }
}
