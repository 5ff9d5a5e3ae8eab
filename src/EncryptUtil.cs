/*
 * Encrypts byte arrays and UTF-8 strings with AES-256 in CBC mode, keyed by a 32-character ASCII
 * pass phrase, and generates random uppercase keys. Encryption and decryption each build the same
 * cipher settings from the pass phrase alone. The ciphertext therefore carries no extra data, and
 * only the same phrase reverses it.
 */
using System.Security.Cryptography;
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class EncryptUtil
{
    /// <summary>
    /// Shared cryptographic generator, used only by GenderateRandomKey.
    /// </summary>
    static RandomNumberGenerator random = RandomNumberGenerator.Create();

    /// <summary>
    /// Round-trips a short ASCII string through encryption and decryption and logs both ends.
    /// </summary>
    public static void TestEncrypt()
    {
        string OriginalText = "hello?";

        string password = "PLACEHOLDER_KEY_0123456789ABCDEF";

        Debug.Log("Original:   {0} " + OriginalText);

        byte[] encryptedData = AESEncryptData(new System.Text.ASCIIEncoding().GetBytes(OriginalText), password);

        byte[] decryptData = AESDecryptData(encryptedData, password);

        string RoundTrip = new System.Text.ASCIIEncoding().GetString(decryptData);

        Debug.Log("Round Trip: {0} " + RoundTrip);
    }

    public static byte[] AESEncryptData(byte[] data, string passPhrase)
    {
        byte[] retArry = new byte[0];

        // This check sits outside the try, so a wrong length throws to the caller instead of being
        // logged; a null phrase throws at Length.
        if (passPhrase.Length != 32)
        {
            throw new Exception("PassPhrase must have 32 characters!");
        }

        try
        {
            RijndaelManaged aesAlg = createRijndaelManaged(passPhrase);
            ICryptoTransform encryptor = aesAlg.CreateEncryptor();
            retArry = encryptor.TransformFinalBlock(data, 0, data.Length);
        }
        catch (Exception e)
        {
            // Cipher failures are logged and the empty array is returned. A real result is never
            // empty, because PKCS7 padding always adds at least one block.
            Debug.LogError("Error: {0} " + e.Message);
        }

        return retArry;
    }

    public static byte[] AESDecryptData(byte[] data, string passPhrase)
    {
        byte[] retArry = new byte[0];

        if (passPhrase.Length != 32)
        {
            throw new Exception("PassPhrase must have 32 characters!");
        }

        try
        {
            RijndaelManaged aesAlg = createRijndaelManaged(passPhrase);
            ICryptoTransform encryptor = aesAlg.CreateDecryptor();
            retArry = encryptor.TransformFinalBlock(data, 0, data.Length);
        }
        catch (Exception e)
        {
            // A wrong key or damaged data usually fails the PKCS7 padding check here, which leaves
            // the result empty.
            Debug.LogError(e.Message);
        }

        return retArry;
    }

    private static RijndaelManaged createRijndaelManaged(string passPhrase)
    {
        // A newly allocated 16-byte IV, the same on every call, so decryption needs only the pass
        // phrase.
        byte[] kIV = new byte[16];
        ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
        // 32 ASCII characters give 32 bytes, matching the 256-bit KeySize set below.
        byte[] keyArray = encoding.GetBytes(passPhrase);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.BlockSize = 128;
        rDel.KeySize = 256;
        rDel.IV = kIV;
        rDel.Padding = PaddingMode.PKCS7;
        rDel.Mode = CipherMode.CBC;
        rDel.Key = keyArray;
        return rDel;
    }


    public static byte[] AESEncryptXML(string xmlText, string key)
    {
        return EncryptUtil.AESEncryptData(System.Text.Encoding.UTF8.GetBytes(xmlText), key);
    }

    public static string AESDecryptXML(byte[] bytes, string key)
    {
        // An empty array from a failed decrypt becomes an empty string.
        return System.Text.Encoding.UTF8.GetString(EncryptUtil.AESDecryptData(bytes, key));
    }

    public static string GenderateRandomKey(int size)
    {
        StringBuilder builder = new StringBuilder();
        char ch;
        byte[] buffer = new byte[4];
        for (int i = 0; i < size; i++)
        {
            random.GetBytes(buffer);
            // Maps a random 32-bit value to 'A'..'Z': for example, 27 % 26 = 1, and 1 + 65 = 66,
            // which is 'B'.
            ch = Convert.ToChar(Convert.ToInt32(BitConverter.ToUInt32(buffer, 0) % 26 + 65));
            builder.Append(ch);
        }
        return builder.ToString();
    }

}
