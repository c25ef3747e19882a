/*
 * Encrypts and decrypts strings with DES using the provider's default CBC mode and PKCS7 padding,
 * and builds a short MD5 hex digest. EncryptDES turns the first eight key characters into UTF-8
 * key bytes, uses the static Keys array as IV, and returns Base64. DecryptDES reverses those
 * steps, so both calls need the same key and IV. Either method hands back its input string if any
 * step fails, rather than throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

//字符加密解密类
class StringEncryption
{
    //默认密钥向量
    private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    /**//// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="encryptString"> 待加密的字符串</param>
        /// <param name="encryptKey"> 加密密钥，要求为8位</param>
        /// <returns> 加密成功返回加密后的字符串，失败返回源串</returns>
    public static string EncryptDES (string encryptString, string encryptKey)
    {
        try {
            // Substring(0, 8) throws for a null key or one shorter than eight characters, landing
            // in the catch. Eight non-ASCII characters encode to more than eight bytes, which
            // CreateEncryptor rejects the same way.
            byte[] rgbKey = Encoding.UTF8.GetBytes (encryptKey.Substring (0, 8));
            // DecryptDES uses this same array, which lets it recover text without any IV carried
            // in the output.
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes (encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider ();
            MemoryStream mStream = new MemoryStream ();
            CryptoStream cStream = new CryptoStream (mStream, dCSP.CreateEncryptor (rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write (inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pads and writes the last block, and without it that block would be
            // missing. Example: 5 input bytes give one 8-byte block, while 8 bytes give two, since
            // PKCS7 always adds padding.
            cStream.FlushFinalBlock ();
            cStream.Close ();
            // MemoryStream.ToArray still works after Close, so the ciphertext is read here and
            // Base64-encoded; 16 bytes become 24 characters.
            return Convert.ToBase64String (mStream.ToArray ());
        }
        catch {
            return encryptString;
        }
    }

    /**//// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="decryptString">待解密的字符串</param>
        /// <param name="decryptKey">解密密钥,要求为8位,和加密密钥相同</param>
        /// <returns>解密成功返回解密后的字符串，失败返源串</returns>
    public static string DecryptDES (string decryptString, string decryptKey)
    {
        try {
            byte[] rgbKey = Encoding.UTF8.GetBytes (decryptKey.Substring (0, 8));
            byte[] rgbIV = Keys;
            // The input must be Base64 of whole 8-byte blocks. Bad Base64 throws into the catch,
            // and so does a padding mismatch, which is how a wrong key usually shows up.
            byte[] inputByteArray = Convert.FromBase64String (decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider ();
            MemoryStream mStream = new MemoryStream ();
            CryptoStream cStream = new CryptoStream (mStream, DCSP.CreateDecryptor (rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write (inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock ();
            cStream.Close ();
            // Decoded as UTF-8, matching how EncryptDES encoded the plaintext.
            return Encoding.UTF8.GetString (mStream.ToArray ());
        }
        catch {
            DEBUG.Log ("catch");
            // Logs the failure and returns the input, so the caller gets the ciphertext string
            // back unchanged.
            return decryptString;
        }
    }

	/// <summary>
	/// Returns 16 uppercase hex characters taken from the middle eight bytes (offsets 4 through 11)
	/// of the 16-byte MD5 hash.
	/// </summary>
	public static string GetMd5_16 (string ConvertString)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		// Encoding.Default is platform-dependent, so non-ASCII input can produce different bytes,
		// and so different hashes, on different systems.
		string t2 = BitConverter.ToString (md5.ComputeHash (System.Text.Encoding.Default.GetBytes (ConvertString)), 4, 8);
		// BitConverter prints 8 bytes as 23 characters with dashes; removing the dashes leaves 16.
		t2 = t2.Replace ("-", string.Empty);
		return t2;
	}

}
