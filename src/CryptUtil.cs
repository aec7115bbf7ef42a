using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) and MD5 helpers. The AES key is the SHA-256 of the key string cut to keySize
/// bits (128, 192 or 256), so any string, "" included, is a key. Each encryption uses a new random
/// IV, written before the cipher text; AesDecrypt reads it back from there.
/// </summary>
public static class CryptUtil
{
    public static byte[] AesEncrypt(byte[] data, string key, int keySize)
    {
        using (Aes aes = CreateAes(key, keySize))
        {
            aes.GenerateIV();
            byte[] iv = aes.IV;
            byte[] cipher = aes.EncryptCbc(data, iv);
            byte[] result = new byte[iv.Length + cipher.Length];
            Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
            Buffer.BlockCopy(cipher, 0, result, iv.Length, cipher.Length);
            return result;
        }
    }

    public static byte[] AesDecrypt(byte[] data, string key, int keySize)
    {
        using (Aes aes = CreateAes(key, keySize))
        {
            int ivLength = aes.BlockSize / 8;
            return aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength), new ReadOnlySpan<byte>(data, 0, ivLength));
        }
    }

    /// <summary>
    /// MD5 of the UTF-8 bytes of text, as lower-case hex (32 characters).
    /// </summary>
    public static string GetMD5HashString(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    private static Aes CreateAes(string key, int keySize)
    {
        byte[] keyBytes = new byte[keySize / 8];
        Buffer.BlockCopy(SHA256.HashData(Encoding.UTF8.GetBytes(key)), 0, keyBytes, 0, keyBytes.Length);

        Aes aes = Aes.Create();
        aes.Key = keyBytes;
        return aes;
    }
}
