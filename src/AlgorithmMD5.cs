/*
 * Computes MD5 digests. A string gives the raw 16 bytes, while a file's contents or a byte array
 * give a 32-character uppercase hex string. A missing file or a null array gives an empty string.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class AlgorithmMD5
{
    /// <summary>
    /// 生成MD5的byte[]
    /// </summary>
    /// <param name="hashContent"></param>
    /// <returns></returns>
    public static byte[] MD5Hash(string hashContent)
    {
        MD5 md5 = MD5.Create();
        // The string is encoded with Encoding.Default, which depends on the platform, so the same
        // text can hash differently on different systems.
        return md5.ComputeHash(Encoding.Default.GetBytes(hashContent));
    }

    /// <summary>
    /// 生成文件MD5
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string FileMD5(string filePath)
    {
        // A missing file returns an empty string instead of throwing; an existing empty file is
        // still hashed.
        if (!File.Exists(filePath))
        {
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder();
        using (MD5 md5 = MD5.Create())
        {
            using (FileStream file = File.OpenRead(filePath))
            {
                byte[] hash = md5.ComputeHash(file);
                foreach (byte b in hash)
                {
                    // "X2" writes each byte as two uppercase hex digits, so 0x0A becomes "0A" and
                    // 16 bytes become 32 characters.
                    sb.Append(b.ToString("X2"));//16进制，若小写加x
                }
            }
        }
        return sb.ToString();

    }

    /// <summary>
    /// 生成byte[]MD5
    /// </summary>
    /// <param name="szContent"></param>
    /// <returns></returns>
    public static string BytesMD5(byte[] szContent)
    {
        if (szContent == null)
        {
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder();
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(szContent);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("X2"));//16进制，若小写加x
            }
        }
        return sb.ToString();

    }
}
