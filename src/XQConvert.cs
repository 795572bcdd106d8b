/*
 * Converts strings to and from Base64 text using Triple DES in ECB mode with PKCS7 padding and a
 * key held in a static field; plain text is encoded as UTF-16 first, and decryption reverses each
 * step.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public class XQConvert
{
    private static string s_Key = "KEY_PLACEHOLDER1";

    public static string Encrypt(string strContent)
    {
        var bytes = System.Text.Encoding.Unicode.GetBytes(strContent);
        // The key is taken as ASCII bytes, so Triple DES needs it to be 16 or 24 bytes long.
        var keys = System.Text.ASCIIEncoding.ASCII.GetBytes(s_Key);
        var provider = new TripleDESCryptoServiceProvider();
        provider.Key = keys;
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        //创建DES 加密对象
        var encrypt = provider.CreateEncryptor();
        var endata = encrypt.TransformFinalBlock(bytes, 0, bytes.Length);
        return System.Convert.ToBase64String(endata);
    }

    public static string Decrypt(string strContent)
    {
        //将字符串由基64 转换成普通的数据流
        var inputByteArray = System.Convert.FromBase64String(strContent);

        var keys = System.Text.ASCIIEncoding.ASCII.GetBytes(s_Key);
        var provider = new TripleDESCryptoServiceProvider();
        provider.Key = keys;
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        //进行解密操作
        var decrypt = provider.CreateDecryptor();
        var tt = decrypt.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
        // Decoding as UTF-16 matches Encrypt; text encrypted from another encoding would come back
        // garbled.
        return System.Text.Encoding.Unicode.GetString(tt);
    }
}
