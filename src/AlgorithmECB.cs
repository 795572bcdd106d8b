/*
 * Encrypts and decrypts strings with TripleDES in ECB mode and PKCS7 padding, and carries the
 * ciphertext as Base64 text. Both methods build the key the same way from s_EcbKey, so a key set
 * through EcbKey applies to every later call in either direction.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;


/// <summary>
/// ECB解码
/// </summary>
public class AlgorithmECB
{
    #region Members

    /// <summary>
    /// This is read as ASCII bytes on every call. TripleDES accepts only 16- or 24-byte keys, so a
    /// key of any other length makes the assignment to provider.Key throw.
    /// </summary>
    private static string s_EcbKey = "CHANGE_ME_KEY_16";

    #endregion Members

    #region Property

    /// <summary>
    /// 设置Key
    /// </summary>
    public static string EcbKey
    {
        set { s_EcbKey = value; }
    }

    #endregion Property

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="strContent"></param>
    /// <returns></returns>
    public static string Encrypt(string strContent)
    {
        // Plain text is taken as UTF-16 bytes, and Decrypt reverses this. For example, "ab" gives
        // 4 bytes, which are padded to one 8-byte block and come out as 12 Base64 characters.
        byte[] arrSrc = System.Text.Encoding.Unicode.GetBytes(strContent);
        byte[] arrKey = ASCIIEncoding.ASCII.GetBytes(s_EcbKey);

        TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
        provider.Key = arrKey;
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        ICryptoTransform ct = provider.CreateEncryptor();

        byte[] arrRes = ct.TransformFinalBlock(arrSrc, 0, arrSrc.Length);

        return Convert.ToBase64String(arrRes);
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="strContent"></param>
    /// <returns></returns>
    public static string Decrypt(string strContent)
    {
        // Input that is not valid Base64 throws here. A different key or damaged data usually
        // fails the PKCS7 padding check in TransformFinalBlock.
        byte[] arrSrc = Convert.FromBase64String(strContent);
        byte[] arrKey = ASCIIEncoding.ASCII.GetBytes(s_EcbKey);

        TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();

        provider.Key = arrKey;
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        ICryptoTransform ct = provider.CreateDecryptor();

        byte[] arrRes = ct.TransformFinalBlock(arrSrc, 0, arrSrc.Length);

        return System.Text.Encoding.Unicode.GetString(arrRes);
    }
}
