/*
 * Decrypts a Base64 string into UTF-8 text with Triple DES in ECB mode and PKCS7 padding. The key
 * is either the UTF-8 bytes of the given passphrase or, when hashing is requested, their MD5
 * digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Raptor
{
    public static string D(string cypherString, bool useHasing, string key)
    {
        byte[] valueCrtr;
        // Input that is not valid Base64 throws a FormatException here, before any key work is
        // done.
        byte[] array_data = Convert.FromBase64String(cypherString);
        if (useHasing)
        {
            MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
            // MD5 always yields 16 bytes, a length Triple DES accepts as a two-part key, so any
            // passphrase length works on this path.
            valueCrtr = mD5CryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(key));
            mD5CryptoServiceProvider.Clear();
        }
        else
        {
            // Without hashing, the raw passphrase bytes become the key, so the passphrase must
            // encode to a length Triple DES accepts or the Key assignment below throws.
            valueCrtr = Encoding.UTF8.GetBytes(key);
        }
        TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
        tripleDESCryptoServiceProvider.Key = valueCrtr;
        // ECB mode uses no initialization vector, so the key alone decides the output, and equal
        // 8-byte input blocks decrypt to equal output blocks.
        tripleDESCryptoServiceProvider.Mode = CipherMode.ECB;
        tripleDESCryptoServiceProvider.Padding = PaddingMode.PKCS7;
        ICryptoTransform cryptoTransform = tripleDESCryptoServiceProvider.CreateDecryptor();
        try
        {
            // A wrong key usually fails the PKCS7 padding check and throws a
            // CryptographicException. It can also yield garbled text instead.
            byte[] array_data_result = cryptoTransform.TransformFinalBlock(array_data, 0, array_data.Length);
            tripleDESCryptoServiceProvider.Clear();
            return Encoding.UTF8.GetString(array_data_result, 0, array_data_result.Length);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
